namespace MPTool
{
    /// <summary>A chip with a BT e-fuse map: it defines the BT fields of the main window.</summary>
    public interface IBluetooth
    {
        void DefineSpecBT(MainForm m, Specification s);
    }
}
