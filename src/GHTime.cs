/*
 * Counts down to a reset moment measured against GHGlobal's current real time. The default
 * constructor targets the next midnight and re-arms itself each time the check finds that moment
 * passed. A reset time supplied by the caller stays fixed, so the check keeps returning true after
 * it.
 */
using System;


public class GHTime
{
    DateTime _ResetTime;
    TimeSpan _SpanTime;
    bool _isAutoCompute;

    public GHTime()
    {
        ResetTimeCompute();
        _isAutoCompute = true;
    }

    public GHTime(DateTime resetTime)
    {
        _ResetTime = resetTime;
        _isAutoCompute = false;
    }

    public void SetResetTime(DateTime resetTime)
    {
        _ResetTime = resetTime;
        _isAutoCompute = false;
    }

    void ResetTimeCompute()
    {
        _ResetTime = GHGlobal.GetCurrentRealDateTime().AddDays(1);
        // Rebuilding from year, month and day drops the time of day: 14:30 becomes 00:00 of the
        // next day.
        _ResetTime = DateTime.Parse(string.Format("{0}/{1}/{2}", _ResetTime.Year, _ResetTime.Month, _ResetTime.Day));
    }

    public bool ResetTimeCheck()
    {
        _SpanTime = _ResetTime.Subtract(GHGlobal.GetCurrentRealDateTime());
        if (_SpanTime.TotalMilliseconds <= 0)
        {
            if (_isAutoCompute)
            {
                ResetTimeCompute();
            }
            return true;
        }
        return false;
    }

    public TimeSpan GetComputeTimeSpan()
    {
        _SpanTime = _ResetTime.Subtract(GHGlobal.GetCurrentRealDateTime());
        return _SpanTime;
    }

    public TimeSpan GetTimeSpan()
    {
        return _SpanTime;
    }
}
