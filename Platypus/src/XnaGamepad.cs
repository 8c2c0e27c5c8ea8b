namespace XnaGamepad
{
    // Compared with GarveNo.Joy.Type(), which gives 0 when the pad is not connected.
    public enum EJoystickType
    {
        /// <summary>
        /// Player.IsUnplugged compares Joy.Type's int result against this value.
        /// </summary>
        Unavailable = 0
    }
}
