using BrareNor.Model;

namespace Agent.Models
{
    /// <summary>
    /// A symbol printed on a page: a rectangle in the page's units (points, as Page) and the action
    /// named by Param ("kakao", "email").
    /// </summary>
    public class Symbol : ISymbol
    {
        public string Id { get; set; }

        public int PageId { get; set; }

        public int Page { get; set; }

        public string Type { get; set; }

        public string Param { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public bool Contains(float x, float y)
        {
            return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
        }
    }
}
