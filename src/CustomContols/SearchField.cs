namespace GarlaVio.DesktopSearch.CustomContols
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// An editable ComboBox that exposes the parts of its template the view model hooks. Both are
    /// null until the template is applied.
    /// </summary>
    public class SearchField : ComboBox
    {
        #region Template Parts

        /// <summary>
        /// The text box the user types in (PART_EditableTextBox).
        /// </summary>
        public TextBox TextBox
        {
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        /// <summary>
        /// The drop-down holding the suggestions (PART_Popup).
        /// </summary>
        public Popup Popup
        {
            get { return GetTemplateChild("PART_Popup") as Popup; }
        }

        #endregion
    }
}
