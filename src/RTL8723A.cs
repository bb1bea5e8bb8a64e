/*
 * Declares RTL8723A as an empty class with no base type and no members.
 */
using System.Windows.Forms;

namespace MPTool
{
    class RTL8723A
    {

    } /* RTL8723A */
} /* MPTool */
