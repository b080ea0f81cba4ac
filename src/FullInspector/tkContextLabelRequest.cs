using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// This interface is used when you want to change the way that the context label is shown,
    /// which is the label that appears just before the editor for a property. This can be useful
    /// if you want to show something a little different for the label.
    /// </summary>
    public interface tkContextLabelRequest {
        /// <summary>
        /// The label value that will be shown before the editor.
        /// </summary>
        GUIContent Label { get; set; }
    }
}
