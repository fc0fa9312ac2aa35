namespace ObnoLix
{
    public enum RequestType { Scheduled, Manual, FromHw }
}
