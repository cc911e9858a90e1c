/*
 * Provides shared tool strip renderers that paint menus and tool strips with the designer color
 * table. A static holder creates one instance of each of the three renderers up front and returns
 * those same instances from read-only properties. Each renderer extends the previous one: the
 * first skips the background of disabled menu items, the second turns off rounded edges, and the
 * third fills the strip with a horizontal gradient whose brush is cached per bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModelDesigner.Rendering
{
    internal static class Renderer
    {
        #region Renderers

        /// <summary>
        /// One instance of each is shared, so the toolbox renderer's cached brush and bounds are
        /// shared by every strip that uses it.
        /// </summary>
        private static ToolStripIDERenderer ideRenderer = new ToolStripIDERenderer();
        private static ToolStripIDEToolRenderer ideToolRenderer = new ToolStripIDEToolRenderer();
        private static ToolStripToolboxRenderer toolboxRenderer = new ToolStripToolboxRenderer();

        #endregion

        #region Renderer Properties

        internal static ToolStripIDERenderer IDERenderer
        {
            get { return ideRenderer; }
        }

        internal static ToolStripIDEToolRenderer IDEToolRenderer
        {
            get { return ideToolRenderer; }
        }

        internal static ToolStripToolboxRenderer ToolboxRenderer
        {
            get { return toolboxRenderer; }
        }

        #endregion
    }

    internal class ToolStripIDERenderer : ToolStripProfessionalRenderer
    {
        internal ToolStripIDERenderer()
            : base( new DesignerColorTable() )
        {
        }

        /// <summary>
        /// On render the menu item background, draw only if the item is enabled
        /// so that the disabled items appear opaque in the menu 
        /// </summary>
        /// <param name="e">The ToolStrip item's render event arguments.</param>
        protected override void OnRenderMenuItemBackground( ToolStripItemRenderEventArgs e )
        {
            if ( e.Item.Enabled )
            {
                base.OnRenderMenuItemBackground( e );
            }
        }
    }

    internal class ToolStripIDEToolRenderer : ToolStripIDERenderer
    {
        internal ToolStripIDEToolRenderer()
        {
            // Turning off rounded edges gives the strip square corners.
            this.RoundedEdges = false;
        }
    }

    internal sealed class ToolStripToolboxRenderer : ToolStripIDEToolRenderer
    {
        /// <summary>
        /// The gradient is fixed to the rectangle it was built for, so the brush is kept together
        /// with those bounds.
        /// </summary>
        private LinearGradientBrush backgroundBrush;
        private Rectangle bounds;

        internal ToolStripToolboxRenderer()
        {
        }

        private LinearGradientBrush CreateBrush( Rectangle bounds )
        {
            return new LinearGradientBrush(
                bounds,
                this.ColorTable.ToolStripGradientBegin,
                this.ColorTable.ToolStripGradientMiddle,
                LinearGradientMode.Horizontal );
        }

        protected override void OnRenderToolStripBackground( ToolStripRenderEventArgs e )
        {
            base.OnRenderToolStripBackground( e );

            // The brush is rebuilt only on first use or when the bounds change; a strip widened
            // from 200 to 250 pixels gets a new gradient spanning 250. The old brush is disposed
            // before it is replaced.
            if ( backgroundBrush == null || e.AffectedBounds != bounds )
            {
                if ( backgroundBrush != null )
                    backgroundBrush.Dispose();
                backgroundBrush = this.CreateBrush( e.AffectedBounds );
                bounds = e.AffectedBounds;
            }
            // This fill comes after the base call, so the gradient paints over the base
            // background.
            e.Graphics.FillRectangle( backgroundBrush, e.AffectedBounds );                        
        }
    }
}
