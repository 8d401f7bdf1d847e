using System;
using System.Linq;
using System.Windows.Forms;
using JH.CommBase;
using FileManager;
using CommonTypesParms;

namespace HardwareBase
{
    public partial class Instrument
    {
        #region Class members

        protected comPort _firmwareComm;                 // physical communication channel
        protected string _Name = "";                     // user friendly name for instrument
        protected float _currentPositionX = 0.0F;        // position of X stage
        protected float _currentPositionY = 0.0F;        // position of Y stage
        protected hardwareType _type = hardwareType.General; // hardware type, majorly used by stage for now, can be used for changing obj and turret too.
        protected string _configFilename = "";           // config file name for this instrument
        protected int _id = 0;                           // ID of this instrument within the DB tables

        /// <summary>
        /// Public like CurrentState, so both paths read and write the same value.
        /// </summary>
        public hardwareState _currentState = hardwareState.Idle;
        public hardwareState _savedState = hardwareState.Idle;
        protected bool _OwnComPort = false;
        protected hardwareCriticalState _CriticalState = hardwareCriticalState.Hardware_NoError;
        public int queryInterval = 1 * 1000;

        public JH.CommBase.comPort firmwareComm
        {
            get { return _firmwareComm; }
            set { _firmwareComm = value; }
        }

        // name for this instrument/hardware
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        // current state of this hardware
        public hardwareState CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                _currentState = value;
            }
        }

        // current X position of this hardware
        public float CurrentPositionX
        {
            get
            {
                return _currentPositionX;
            }
            set
            {
                _currentPositionX = value;
            }
        }

        // current Y position of this hardware
        public float CurrentPositionY
        {
            get
            {
                return _currentPositionY;
            }
            set
            {
                _currentPositionY = value;
            }
        }

        // type of this hardware, required for differentiating types of...
        // ...stage, focus, turret and objG
        public hardwareType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        // XML config file name
        public string ConfigFilename
        {
            get
            {
                return _configFilename;
            }
            set
            {
                _configFilename = value;
            }
        }

        // unique ID for this hardware instance, same as DB table row id
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        // Function pointer to method for intimating user upon 
        // ...Finish in a command execution
        public instrumentDelegate commandEndMethod = null;

        // Function pointer to method for giving action commands to the...
        // ...main program of the application
        public actionDelegate actioncallbackMethod = null;

        public statusDelegate statuscallbackMethod = null;


        // Class member file management
        public fileManager files = null;

        public string LastMessageString = ""; // last message that was received from the instrument

        public bool OwnComPort
        {
            get
            {
                return _OwnComPort;
            }
            set
            {
                _OwnComPort = value;
            }
        }

        public hardwareCriticalState CriticalState
        {
            get
            {
                return _CriticalState;
            }
            set
            {
                _CriticalState = value;
            }
        }
        #endregion Class members

        #region Class methods

        // Constructor for class
        public Instrument()
        {
            // Nothing to init except member variables
            return;
        }

        // Virtual method
        // Initialize the instrument
        // Pre-condition:
        // Post-condition: method returns true
        // Return value: Depends on the sub class's implementation
        public virtual bool Initialize()
        {
            // The base implementations do nothing and return true. Subclasses override them to act
            // on hardware.
            return true;
        }

        // Virtual method
        // Shutdown or safely end instrument control
        // Pre-condition:
        // Post-condition: method returns true
        // Return value: Depends on the sub class's implementation
        public virtual bool Shutdown()
        {
            return true;
        }

        // Virtual method
        // Execute a command on the hardware
        // commandEndMethod must be set before calling this method....
        // ....else it will be ignored, holding up the call till the
        // ....action is completed
        // action                              command
        // Hardware_GetConfigParameters        none
        // Hardware_ReadData                   none
        // Hardware_SaveData                   none (RO), valueID...(D)
        // Hardware_WriteData                  none (RO), valueID..., data..(D)
        // Hardware_Move                       XYZ (XYZ), cp1, cp2 (Details)
        // Hardware_SetParameter               enum commands, cp1, cp2
        // Hardware_CommandAction              enum commands, stringValue, boolValue
        // Pre-condition: Action and Parameter match implementation....
        // ....in sub class
        // Post-condition: method returns true
        // Return value: Depends on sub class's implementation
        public virtual bool Execute(hardwareAction action,
                                    hardwareCommands command,
                                    HardwareParameters parmsIn,
                                    out HardwareParameters parms)
        {
            // The out argument is always assigned. The base version reports success without
            // touching hardware.
            parms = new HardwareParameters();
            return true;
        }
        //Abort the current process and reset stage
        public virtual bool StopNow()
        {
            // Called by KillCommandThread after the abort. The base version does nothing.
            return true;
        }

        public virtual void ResetSpecialFlags()
        {
        }
        public virtual bool GetConfigParameters()
        {
            return true;
        }

        public virtual bool SendCommandToFirmware(string c1, string c2, string exp, int timerperiod)
        {
            // A timerperiod of zero keeps the 1000 ms default. The command uses the current
            // firmwareComm and mode.
            FirmwareThreadCommunication ftc = new FirmwareThreadCommunication(c1, c2, exp, firmwareComm, timerperiod);
            // The delegate is copied now, so assigning commandEndMethod later doesn't change what
            // this command reports to.
            ftc.commandEndMethod = commandEndMethod;
            // Replaces any earlier reference, so KillCommandThread reaches only the latest
            // command.
            commandThread = new System.Threading.Thread(ftc.FirmwareCommandThread);
            // A new Thread is a foreground thread by default, so the process stays alive until the
            // command ends.
            commandThread.Start();
            // Returns true once the thread has started. The outcome arrives only through
            // commandEndMethod, as Idle or Error.
            return true;
        }
        #endregion Class methods
    }
}
