/*
 * Counts elapsed time through Step calls, marks itself finished and calls triggerAction once time
 * is reached. Reset restarts the count.
 */
using System;
using UnityEngine;

public class TimedVariable
{
    public readonly float time;
    public bool finished;
    public Action triggerAction;

    private float _currentTime;

    public float currentTime
    {
        get { return _currentTime; }
    }

    public float progress
    {
        get { return Mathf.Min(_currentTime / time, 1f); }
    }

    public TimedVariable(float time)
    {
        this.time = time;
    }

    public void Step(float stepTime)
    {
        _currentTime += stepTime;

        // finished is not checked here, so every Step at or past time calls triggerAction again.
        if (_currentTime >= time)
        {
            if (triggerAction != null)
                triggerAction();
            
            finished = true;
        }
    }

    public void Reset()
    {
        _currentTime = 0;
        finished = false;
    }
}
