/*
 * Every property returns a fixed literal, so nothing is looked up or localised at run time and
 * changing a text needs a rebuild. valbeRix_convertProgressLabel_Text is the default header title
 * of the three dialogs and is replaced only when a product title is given.
 * valbeRix_evalexecute_Text is not empty, so the licence-state labels show it as unlicensed.
 */
namespace valbeRix.Properties
{
    /// <summary>
    /// The strings the program reads: image keys, captions, the product name, the registry key
    /// path and the initial licence state.
    /// </summary>
    internal static class Resources
    {
        internal static string Attachment { get { return "Attachment"; } }
        internal static string Exempt { get { return "Exempt"; } }
        internal static string file { get { return "file"; } }
        internal static string photo { get { return "photo"; } }
        internal static string pie_graph { get { return "pie_graph"; } }
        internal static string speaker { get { return "speaker"; } }
        internal static string MBOXCompleted { get { return "Completed"; } }
        internal static string MBOXInbox { get { return "INBOX"; } }
        internal static string MBOXProcessingStatus { get { return "Processing"; } }
        internal static string MBOXSave { get { return "Save"; } }
        internal static string MBOXStop { get { return "Stop"; } }
        internal static string valbeRix_Text_ADVANCE_MBOX_CONVERTER { get { return "valbeRix - Advance MBOX Converter"; } }
        internal static string valbeRix_Text_ONLY_AVAILABLE_ON_DESKTOP { get { return "valbeRix - Only Available On Desktop"; } }
        internal static string valbeRix_convertProgressLabel_Text { get { return "valbeRix"; } }
        /// <summary>
        /// The escaped backslash gives Software\valbeRix at run time.
        /// </summary>
        internal static string valbeRix_export_format_Text { get { return "Software\\valbeRix"; } }
        internal static string valbeRix_evalexecute_Text { get { return "Evaluation"; } }
    }
}
