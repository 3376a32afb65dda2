/*
 * Tracks the six status flags of one panel area and calls a delegate only when a flag changes.
 * Initialise must run first: it sets the area number, subscribes OnPanelStatus to the shared
 * StatusDispatcher and registers the area. Status events for other areas are ignored, and
 * AreaCommand sends a raw command number for this area through the connect manager.
 */
namespace Zenvatix.SimplSharp.TexecomConnect
{
    public class TexecomArea
    {
        #region private variables
        /// <summary>
        /// Cached flags start false, so on the first status a true flag fires its delegate with 1
        /// and a false flag fires nothing.
        /// </summary>
        private bool disarmed;
        private bool areaExit;
        private bool areaEntry;
        private bool armed;
        private bool partArmed;
        private bool inAlarm;
        private int area;
        #endregion
        #region set property event handlers
        public int Area { get { return area; } set { area = value; } }

        public AreaInfoDelegate Disarmed { get; set; }
        public AreaInfoDelegate AreaInExit { get; set; }
        public AreaInfoDelegate AreaInEntry { get; set; }
        public AreaInfoDelegate AreaArmed { get; set; }
        public AreaInfoDelegate AreaPartArmed { get; set; }
        public AreaInfoDelegate AreaInAlarm { get; set; }
        #endregion
        #region Public functions
        public TexecomArea() { }
        public void Initialise(ushort area)
        {
            Area = area;
            syneRio.StatusDispatcher.AddPanelHandler(new syneRio.StatusDispatcher.PanelStatusHandler(OnPanelStatus));
            syneRio.StatusDispatcher.RegisterArea(area);
        }
        void OnPanelStatus(object sender, syneRio.PanelStatusArgs eventArgs)
        {
            if (eventArgs.AreaId() == Area)
            {
                // Each flag is compared with its cached value before the cache is updated below;
                // swapping the order would make every comparison equal and suppress all callbacks.
                OnEventWithDelegate(Disarmed, disarmed, eventArgs.IsDisarmed());
                OnEventWithDelegate(AreaInExit, areaExit, eventArgs.IsInExit());
                OnEventWithDelegate(AreaInEntry, areaEntry, eventArgs.IsInEntry());
                OnEventWithDelegate(AreaArmed, armed, eventArgs.IsArmed());
                OnEventWithDelegate(AreaPartArmed, partArmed, eventArgs.IsPartArmed());
                OnEventWithDelegate(AreaInAlarm, inAlarm, eventArgs.IsInAlarm());
                disarmed = eventArgs.IsDisarmed();
                areaExit = eventArgs.IsInExit();
                areaEntry = eventArgs.IsInEntry();
                armed = eventArgs.IsArmed();
                partArmed = eventArgs.IsPartArmed();
                inAlarm = eventArgs.IsInAlarm();
            }
        }
        /// <summary>
        /// For example, old false and new true calls del(1); equal values or a null delegate do
        /// nothing.
        /// </summary>
        private void OnEventWithDelegate(AreaInfoDelegate del, bool oldValue, bool newValue)
        {
            if (del != null)
            {
                if (oldValue != newValue)
                {
                    del((ushort)(newValue ? 1 : 0));
                }
            }
        }
        public void AreaCommand(ushort cmd)
        {
            // The ushort is cast to TexecomAreaCommand without a range check.
            syneRio.StatusDispatcher.GetConnectManager().SendAreaCommand(Area, (TexecomAreaCommand)cmd);
        }
        #endregion
        #region public delegate
        public delegate void AreaInfoDelegate(ushort isSet);
        #endregion
    }
}
