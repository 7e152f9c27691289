namespace QUADETOR.EOBR
{
    /// <summary>
    /// Defines the mapping of the communication mode (i.e. Bluetooth or USB).
    /// </summary>
    public enum CommunicationsMode
    {
        // no value has been specified (we should have a valid comms medium)
        Unknown = 0,  

        // connected via USB
        USB,        

        // connected via Bluetooth
        Bluetooth
    }
}
