namespace CommonTypesParms
{
    // State of an instrument or of its running command
    public enum hardwareState
    {
        /// <summary>
        /// Set when the expected answer arrives, or when a thread end condition returns true,
        /// whatever the answer.
        /// </summary>
        Idle,
        /// <summary>
        /// Set when the firmware gives no answer, the expected answer misses its time-out, or the
        /// end condition throws.
        /// </summary>
        Error
    }

    // Kind of instrument
    public enum hardwareType
    {
        General
    }

    // Critical error state of an instrument
    public enum hardwareCriticalState
    {
        Hardware_NoError
    }

    // Kind of stage move
    public enum stageMoveType
    {
        XYZ
    }

    // Actions that Instrument.Execute carries out
    public enum hardwareAction
    {
        Hardware_GetConfigParameters,
        Hardware_ReadData,
        Hardware_SaveData,
        Hardware_WriteData,
        Hardware_Move,
        Hardware_SetParameter,
        Hardware_CommandAction
    }

    // Commands of an instrument, filled by the instrument classes
    public enum hardwareCommands
    {
    }

    // Tells the user of an instrument the end state of a command
    public delegate void instrumentDelegate(hardwareState state);

    // Tells whether a command thread may end, given the expected answer
    public delegate bool conditionDelegate(string expected);

    // Gives an action command to the main program
    public delegate void actionDelegate(hardwareAction action);

    // Gives the state of an instrument to the main program
    public delegate void statusDelegate(hardwareState state);
}
