/*
 * Names the two pen communication variants, PenCommV1 and PenCommV2.
 */
namespace Melrirel.Net.Client
{
    public enum PenCommType
    {
        PenCommV1,
        PenCommV2
    }
}
