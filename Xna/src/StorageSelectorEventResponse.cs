/*
 * Three plain response values: none, prompt and force.
 */
namespace Xna
{
    public enum StorageSelectorEventResponse
    {
        None,
        Prompt,
        Force,
    }
}
