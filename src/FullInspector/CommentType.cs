using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Describes the various kind of visual feedback that can be given from comments and warnings.
    /// </summary>
    public enum CommentType {
        /// <summary>
        /// A comment that just states some simple information.
        /// </summary>
        None,

        /// <summary>
        /// Advises the user without attracting too much concern.
        /// </summary>
        Info,

        /// <summary>
        /// Shows a warning that this should be taken seriously.
        /// </summary>
        Warning,

        /// <summary>
        /// Shows an error to the developer.
        /// </summary>
        Error
    }
}
