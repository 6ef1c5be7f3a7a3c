/*
 * Builds the design-surface preview of a Dialog as static HTML. The preview is a bordered table
 * with a header row holding the icon, title and close marker, and a body row into which each child
 * control renders.
 */
using System.Web.UI.Design;
using System.IO;
using System.Web.UI;


namespace DrameTec.Window
{
    class DialogDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            StringWriter tw = new StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(tw);

            Dialog dlg = (Dialog)this.Component;

            // Width and height are raised to at least 150 and 100 for the preview only. Example:
            // Width 80 and Height 300 give a 150 by 300 table.
            tw.Write("<table style='background-color:white;border:solid 1px;width:{0};height:{1};'>", dlg.Width > 150 ? dlg.Width : 150, dlg.Height > 100 ? dlg.Height : 100);
            tw.Write("<tr>");
            tw.Write("<td style='background-color:silver;height:23px;vertical-align:middle;'>");
            tw.Write("<table style='padding:0px;width:100%;height:100%;'>");
            tw.Write("<tr>");
            if (dlg.IconPath != "")
            {
                tw.Write("<td align='left' style='vertical-align:middle;width:20px;'>");
                tw.Write("<img style='width:16px;height:16px;' src='{0}'>", dlg.IconPath);
                tw.Write("</td>");
            }
            tw.Write("<td align='left' style='vertical-align:middle;font-family:Tahoma;font-size:8pt;'>");
            // With no Title, a bracketed placeholder is shown instead.
            tw.Write("<b>{0}&nbsp;</b>", dlg.Title != "" ? dlg.Title : "[obout Dialog]");
            tw.Write("</td>");
            tw.Write("<td align='right' style='font-family:Tahoma;font-size:8pt;'>");
            if (dlg.ShowCloseButton) tw.Write("[x]");
            tw.Write("</td>");
            tw.Write("</tr>");
            tw.Write("</table>");
            tw.Write("</td>");
            tw.Write("</tr>");
            tw.Write("<tr>");
            tw.Write("<td style='padding:0px;vertical-align:top;'>");
            // The body height subtracts the 23-pixel header row, so the example above gives a body
            // 277 high. Overflow is hidden, so large children cannot stretch the preview.
            tw.Write("<div style='width:{0};height:{1};overflow:hidden;'>", dlg.Width > 150 ? dlg.Width : 150, (dlg.Height > 100 ? dlg.Height : 100) - 23);
            for (int i = 0; i < dlg.Controls.Count; i++)
            {
                // Children render through hw, which wraps the same StringWriter, so their markup
                // lands inside the body div.
                dlg.Controls[i].RenderControl(hw);
            }
            tw.Write("</div>");
            tw.Write("</td>");
            tw.Write("</tr>");
            tw.Write("</table>");
            return tw.ToString();
        }


        /// <summary>
        /// Resizing on the design surface is disabled, so the preview size follows the Width and
        /// Height properties.
        /// </summary>
        public override bool AllowResize
        {
            get
            {
                return false;
            }
        }
    }
}
