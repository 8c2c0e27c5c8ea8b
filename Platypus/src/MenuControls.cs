namespace GarveNo.MenuControls
{
    // Passed as the int "centered" argument of Platypus.DrawText, where 1 means centred.
    public enum textAlignment
    {
        /// <summary>
        /// Must stay 1, the value DrawText treats as centred.
        /// </summary>
        Centre = 1
    }
}
