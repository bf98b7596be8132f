using System;
using abMessageTargetBase;

/// <summary>A target derived from ABTarget, whose public methods answer with ABTarget's helpers.</summary>
public class TestTarget : ABTarget
{
    public string FormatError(string message)
    {
        return _FormatErrorString(message);
    }

    public string FormatError(Exception e)
    {
        return _FormatErrorString(e);
    }
}
