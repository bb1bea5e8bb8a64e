/*
 * A chip's fields: each name maps to the EfuseItem that ties a main window control to a range of
 * the e-fuse map. The indexer gives null for a name the chip does not define.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MPTool
{
    public class Specification : Dictionary<string, EfuseItem>
    {
        public new EfuseItem this[string name]
        {
            get
            {
                EfuseItem item;
                return TryGetValue(name, out item) ? item : null;
            }
        }
    }

    public class EfuseItem
    {
        public Control Control;
        public int Offset;
        public int Size;
        public string ToolTip;

        /// <summary>Every caller passes null as the fifth argument, or leaves it out.</summary>
        public EfuseItem(Control control, int offset, int size, string toolTip, object tag = null)
        {
            Control = control;
            Offset = offset;
            Size = size;
            ToolTip = toolTip;
        }
    }
}
