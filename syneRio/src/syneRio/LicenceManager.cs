using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using System;
using System.Globalization;

namespace syneRio
{
  /// <summary>
  /// The shared licence state behind every LicenceMonitor. No licence service is contacted, so
  /// the status stays NoContact; with TrialEnabled a trial runs instead. Its first start date is
  /// kept in the processor's NVRAM folder, so restarting the program never renews it.
  /// </summary>
  internal sealed class LicenceManager
  {
    internal const int TrialDays = 30;
    internal const string TrialFileName = "syneRio.trial";
    private const long StatusCheckIntervalMs = 24L * 60 * 60 * 1000;

    public static bool TrialEnabled;

    private static readonly object instanceLock = new object();
    private static LicenceManager instance;
    private static string offlineKey;
    private static string productId;
    private static string clientSecret;
    private static bool limitEnforced;

    private EventHandler<LicenceChangedArgs> licenceStateChanged;
    private EventHandler countReset;
    private LicenceStatus licenceStatus = LicenceStatus.NoContact;
    private bool trialRunning;
    private bool trialWasActive;
    private bool offlineKeyInUse;
    private int contactCount;
    private CTimer statusCheckTimer;

    private LicenceManager()
    {
    }

    public static LicenceManager GetInstance()
    {
      lock (instanceLock)
      {
        if (instance == null)
        {
          instance = new LicenceManager();
          instance.HandleStatusCheck((object) null);
          instance.statusCheckTimer = new CTimer(instance.HandleStatusCheck, (object) null, StatusCheckIntervalMs, StatusCheckIntervalMs);
        }
        return instance;
      }
    }

    public static string GetOfflineKey()
    {
      return offlineKey;
    }

    public static void SetOfflineKey(string A)
    {
      offlineKey = A;
    }

    public static string GetProductId()
    {
      return productId;
    }

    public static void SetProductId(string A)
    {
      productId = A;
    }

    public static string GetClientSecret()
    {
      return clientSecret;
    }

    public static void SetClientSecret(string A)
    {
      clientSecret = A;
    }

    public static bool IsLimitEnforced()
    {
      return limitEnforced;
    }

    public static void SetLimitEnforced(bool A)
    {
      limitEnforced = A;
    }

    public static string NormaliseMacAddress(string A)
    {
      return A.Trim().Replace(":", string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty).ToUpper();
    }

    public EventHandler<LicenceChangedArgs> GetLicenceStateChanged()
    {
      return this.licenceStateChanged;
    }

    public void SetAccessTokensRetrieved(EventHandler<LicenceChangedArgs> A)
    {
      this.licenceStateChanged = A;
    }

    public EventHandler GetCountReset()
    {
      return this.countReset;
    }

    public void SetCountReset(EventHandler A)
    {
      this.countReset = A;
    }

    public LicenceStatus GetLicenceStatus()
    {
      return this.licenceStatus;
    }

    public string GetMacAddress()
    {
      return CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, (short) 0);
    }

    /// <summary>
    /// Starts the trial, or resumes the one already recorded. The recorded first start is never
    /// replaced.
    /// </summary>
    public void StartTrial()
    {
      if (!TrialEnabled)
        return;
      if (this.GetTrialStart() == null)
      {
        Directory.CreateDirectory(GetNvramFolder());
        File.WriteAllText(GetTrialPath(), DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
      }
      this.trialRunning = true;
    }

    public void StopTrial()
    {
      this.trialRunning = false;
    }

    public bool IsTrialActive()
    {
      DateTime? start = this.GetTrialStart();
      return this.trialRunning && start.HasValue && (DateTime.UtcNow - start.Value).TotalDays < TrialDays;
    }

    /// <summary>
    /// The whole days left of the trial, 0 when there is none.
    /// </summary>
    public int GetCount()
    {
      if (!this.IsTrialActive())
        return 0;
      return Math.Max(0, (int) (this.GetTrialStart().Value.AddDays(TrialDays) - DateTime.UtcNow).TotalDays);
    }

    /// <summary>
    /// Run once when the instance is created, then once a day. Raises the licence-state handler
    /// when the trial's activity changed since the last check.
    /// </summary>
    public void HandleStatusCheck(object state)
    {
      if (!this.offlineKeyInUse && TrialEnabled)
        this.StartTrial();
      bool active = this.IsTrialActive();
      if (active == this.trialWasActive)
        return;
      this.trialWasActive = active;
      this.RaiseLicenceStateChanged();
    }

    public void NotifyOfflineKeyEntered(string key)
    {
      this.offlineKeyInUse = true;
      this.RaiseLicenceStateChanged();
    }

    public int IncrementContactCount()
    {
      return ++this.contactCount;
    }

    public void ResetCount()
    {
      this.contactCount = 0;
      EventHandler handler = this.countReset;
      if (handler != null)
        handler((object) this, EventArgs.Empty);
    }

    private void RaiseLicenceStateChanged()
    {
      EventHandler<LicenceChangedArgs> handler = this.licenceStateChanged;
      if (handler != null)
        handler((object) this, new LicenceChangedArgs());
    }

    private static string GetNvramFolder()
    {
      return Directory.GetApplicationRootDirectory() + "/NVRAM";
    }

    internal static string GetTrialPath()
    {
      return GetNvramFolder() + "/" + TrialFileName;
    }

    /// <summary>
    /// Reads the record each time; null when no trial was ever started here.
    /// </summary>
    private DateTime? GetTrialStart()
    {
      if (!File.Exists(GetTrialPath()))
        return null;
      return DateTime.Parse(File.ReadAllText(GetTrialPath()).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
  }
}
