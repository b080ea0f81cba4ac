/*
 * Defines gradient direction and whether it applies globally or locally.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions {
public enum GradientDir { Vertical, Horizontal, DiagonalLeftToRight, DiagonalRightToLeft }
public enum GradientMode { Global, Local }
}
