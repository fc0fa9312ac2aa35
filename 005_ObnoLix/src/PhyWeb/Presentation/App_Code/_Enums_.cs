namespace ObnoLix
{
    /// <summary>
    /// Scheduled is value 0, so an unset RequestType reads as Scheduled.
    /// </summary>
    public enum RequestType { Scheduled, Manual, FromHw }

    // like Switch.MaxNumOfPorts: 8 U x 24 ports in a row x 2 rows
    public enum PhysicalServersMaxValues { MaxNumberOfPorts = 8 * 24 * 2 }
}
