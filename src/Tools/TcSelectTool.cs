/*
 * Selection tool that, while Control is held, toggles the object under the cursor in or out of the
 * active selection, and otherwise replaces the selection with it. The key handlers set a flag that
 * OnMouseUp reads, so the mode follows the most recent key event.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;

#endregion

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcSelectTool : Tool
    {
        protected TcSelectTool(InteractionMode interactionMode)
            : base(interactionMode)
        { }

        /// <summary>
        /// Set by the key handlers and read at mouse up; false until the first key event.
        /// </summary>
        private bool mMultiSelect;

        protected override bool OnKeyDown(Keys modifiers, Keys code)
        {
            // True only when Control is the sole modifier, so Ctrl+Shift gives single selection.
            mMultiSelect = modifiers == Keys.Control;
            return base.OnKeyDown(modifiers, code);
        }

        protected override bool OnKeyUp(Keys modifiers, Keys code)
        {
            // Stays true while any modifier remains held after a key is released.
            mMultiSelect = modifiers != 0;
            return base.OnKeyUp(modifiers, code);
        }

        protected override bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            if (mMultiSelect)
            {
                // With no preselected object the selection is left as is; otherwise an already
                // selected object is removed and an unselected one is added.
                if (Window.ActiveWindow.ActiveContext.Preselection != null)
                Window.ActiveWindow.ActiveContext.Selection = Window.ActiveWindow.ActiveContext.Selection.Contains(Window.ActiveWindow.ActiveContext.Preselection)
                    ? Window.ActiveWindow.ActiveContext.Selection.Except(new List<IDocObject> { Window.ActiveWindow.ActiveContext.Preselection }).ToList()
                    : Window.ActiveWindow.ActiveContext.Selection.Union(new List<IDocObject> { Window.ActiveWindow.ActiveContext.Preselection }).ToList();
            }
            else
            {
                // Replaces the whole selection with the preselected object.
                Window.ActiveWindow.ActiveContext.SingleSelection = Window.ActiveWindow.ActiveContext.Preselection;
            }

            return base.OnMouseUp(cursorPos, cursorRay, button);
        }
    }
}
