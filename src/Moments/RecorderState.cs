/*
 * Lists the recorder's states: recording, paused, or pre-processing.
 */
using UnityEngine;

namespace Moments
{
    public enum RecorderState { Recording, Paused, PreProcessing }
}
