namespace ElflandReloaded
{
    /// <summary>
    /// The DOS mouse. Global declares one, but the game never reads or writes it.
    /// </summary>
    public class mouse_object
    {
    }
}
