using System.Windows.Forms;

namespace ModelDesigner.Rendering
{
    /// <summary>
    /// The colours of the designer's menus and tool strips: the professional renderer's own.
    /// </summary>
    internal class DesignerColorTable : ProfessionalColorTable
    {
    }
}
