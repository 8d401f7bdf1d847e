/*
 * Carries values into and out of Instrument.Execute, which takes one instance as input and returns
 * another through its out parameter. It holds the stage X/Y/Z positions and X/Y statuses, on/off,
 * objective and power settings, plus generic slots. Every property is a plain get/set over its
 * protected field, with no range checks.
 */
namespace HardwareBase
{
    public class HardwareParameters
    {
        protected float _positionX = 0F;
        protected float _positionY = 0F;
        protected float _positionZ = 0F;
        protected int _statusX = 0;
        protected int _statusY = 0;
        protected int _onOff = 0;
        protected int _Objective = 0;
        protected int _power = 0;

        /// <summary>
        /// Generic slots whose meaning depends on the action and command given to Execute; the base
        /// Execute returns a new object with all of them at these defaults.
        /// </summary>
        public bool boolValue = false;
        public float singleValue1 = 0F, singleValue2 = 0F;
        public int intValue1 = 0, intValue2 = 0;
        public string stringValue = "", stringError = "";
        /// <summary>
        /// Defaults to XYZ, so a caller that leaves it unset asks for that move type.
        /// </summary>
        public CommonTypesParms.stageMoveType typeMove = CommonTypesParms.stageMoveType.XYZ;

        public float PositionX
        {
            get
            {
                return _positionX;
            }
            set { _positionX = value; }
        }

        public float PositionY
        {
            get
            {
                return _positionY;
            }
            set { _positionY = value; }
        }

        public float PositionZ
        {
            get
            {
                return _positionZ;
            }
            set { _positionZ = value; }
        }

        public int StatusX
        {
            get
            {
                return _statusX;
            }
            set { _statusX = value; }
        }

        public int StatusY
        {
            get
            {
                return _statusY;
            }
            set { _statusY = value; }
        }

        public int OnOff
        {
            get
            {
                return _onOff;
            }
            set { _onOff = value; }
        }

        public int Objective
        {
            get
            {
                return _Objective;
            }
            set { _Objective = value; }
        }

        public int Power
        {
            get
            {
                return _power;
            }
            set { _power = value; }
        }

        /// <summary>
        /// Holds any object; the receiving code must cast it to the type it expects.
        /// </summary>
        protected object _o;
        public object O
        {
            get
            {
                return _o;
            }
            set { _o = value; }
        }

        /// <summary>
        /// Integer x/y pair; as a struct it is copied on assignment.
        /// </summary>
        public struct Point
        {
            public int x;
            public int y;
        }
    }
}
