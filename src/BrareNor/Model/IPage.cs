/*
 * Describes a page by its own id, its book id and its number.
 */
namespace BrareNor.Model
{
    public interface IPage
    {
        int Id { set; get; }
        int BookId { set; get; }
        int Number { set; get; }
    }
}
