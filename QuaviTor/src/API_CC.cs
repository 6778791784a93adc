using System;

/// <summary>
/// Event numbers are checked against an inclusive range of 1 to OverwriteMaxEvent.
/// </summary>
internal static class API_CC
{
    /// <summary>
    /// This method confirms a numerical event is within our tournament range, typically 1 - 24. 
    /// If the provided event is outside the range a exception will be thrown
    /// </summary>
    /// <param name="Event">Numerical event - Provied a number should usually be between 1 and 24</param>
    /// <param name="ThrowException">Should this method throw an exception if invalid event is provided?</param>
    /// <param name="OverwriteMaxEvent">Is there an exception specific max event you should use?</param>
    /// <returns>false if event is out of range, true if in range and exception isn't thrown.  If the exception is thrown this method will not return anything</returns>
    internal static bool EventWithinRange(Int32 Event, bool ThrowException = true, Int32 OverwriteMaxEvent = 24)
    {
        // Both ends are inclusive: 1 and OverwriteMaxEvent pass, while 0 and OverwriteMaxEvent + 1
        // fail.
        if (Event < 1 || Event > OverwriteMaxEvent)
        {
            if (ThrowException) throw new Exception("Event is out of bounds. Please provide a number 1 to 24");
            return false;
        }
        else return true;
    }
    /// <summary>
    /// Inserts a space after the first two characters unless one is already there, so "12345678"
    /// becomes "12 345678". Input shorter than three characters throws.
    /// </summary>
    internal static string ClipATA(string ATA_Provided)
    {
        if (ATA_Provided[2] != ' ')
        {
            return ATA_Provided.Substring(0, 2) + " " + ATA_Provided.Substring(2);
        }
        return ATA_Provided;
    }
}
