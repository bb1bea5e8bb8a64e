namespace MPTool
{
    /// <summary>The bus a chip is opened on. RTL8761, the BT solo chip, uses UART or USB.</summary>
    public enum IC_INTERFACE
    {
        USB = 0,
        SDIO = 1,
        PCIE = 2,
        UART = 3
    }
}
