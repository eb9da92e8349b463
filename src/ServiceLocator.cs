/*
 * Gives the game static access to shared services, most of them stored in one of two
 * ServiceLocatorData slots chosen by the current location. Every per-location property goes
 * through the dataSet getter, which builds the slot's data on first touch, so switching with
 * UseLocation changes which set of references all later reads and writes see. Several getters fill
 * an empty field with a default, fake or mock instance on read. The save system and analytics
 * dispatcher sit in static fields outside the slots, so both locations share them.
 */
using UnityEngine;

/// <summary>
/// Service locator for all the classes that must be global singletons.
/// </summary>
public class ServiceLocator
{
    /// <summary>
    /// Set to true whenever either slot's data is built lazily and back to false only by
    /// ResetAllServiceLocatorReferences, so it does not say which location was created.
    /// </summary>
    public static bool created = false;
    // ---------
    // Singleton
    private static ISaveData saveSystem;
    /// <summary>
    /// Kept outside the per-location data sets, so both locations share these instances and
    /// ResetAllServiceLocatorReferences leaves them in place.
    /// </summary>
    private static IAnalyticsDispatcheable analyticsDispatcher;

    /// <summary>
    /// Checks if the data for a service exists.
    /// </summary>
    public static bool Needs(string serviceName)
    {
        // Only three names are recognised; any other string, including a misspelled one, falls to
        // the default and reports that the service is not needed.
        switch (serviceName)
        {
            case "AudioManager":
                return NeedsAudioManager();
            case "AdManager":
                return NeedsAdManager();
            case "ExecuteOnPause":
                return NeedsOnApplicationPauseManager();
            default:
                return false;
        }
    }

    // --------
    // Locator
    private static int m_location = 0;
    /// <summary>
    /// One data set per location, so UseLocation takes only 0 or 1; another value makes the next
    /// dataSet access throw an index-out-of-range exception.
    /// </summary>
    private static ServiceLocatorData[] m_dataSet = new ServiceLocatorData[2];
    private static ServiceLocatorData dataSet{
        get{
            // Any property read or write, including the Needs and Has checks, lands here first, so
            // merely asking whether a service is missing creates the slot's data and sets created.
            if (m_dataSet[location] == null){
                created = true;
                m_dataSet[location] = new ServiceLocatorData();
            }
            return m_dataSet[location];
        }
    }

    /// <summary>
    /// Clears references inside existing slots rather than discarding the ServiceLocatorData
    /// objects; slots never touched stay null and are built fresh on next access.
    /// </summary>
    public static void ResetAllServiceLocatorReferences(){
        for( int i = 0; i < m_dataSet.Length; i++ ){
            if( m_dataSet[i] != null ) m_dataSet[i].ResetData();
        }
        created = false;
    }

    /// <summary>
    /// Only changes which slot later calls use; references already stored in the other slot are
    /// kept and come back when it is selected again.
    /// </summary>
    public static void UseLocation( int loc ){
        m_location = loc;
    }

    public static int location{
        get {
            return m_location;
        }
    }
    
    /// <summary>
    /// Used to refer to the simulation
    /// </summary>
    public static Simulation simulation
    {
        get
        {
            return dataSet.simulation;
        }
        set
        {
            dataSet.simulation = value;
        }
    }

    /// <summary>
    /// True while no simulation is stored in the current location's data set; HasSimulation is its
    /// negation.
    /// </summary>
    public static bool NeedsSimulation()
    {
        return dataSet.simulation == null;
    }

    public static bool HasSimulation()
    {
        return !NeedsSimulation();
    }

    /// <summary>
    /// Used to refer to the bullet pool
    /// </summary>
    public static BulletPool bulletPool
    {
        get
        {
            return dataSet.bulletPool;
        }
        set
        {
            dataSet.bulletPool = value;
        }
    }

    public static bool NeedsBulletPool()
    {
        return dataSet.bulletPool == null;
    }

    /// <summary>
    /// Used to refer to the BulletGrapgicsPool instance.
    /// </summary>
    public static BulletGraphicsPool bulletGraphicPool
    {
        get
        {
            // Because an empty field is refilled on read, setting this property to null just makes
            // the next read build a fresh MockBulletGraphicsPool.
            if (dataSet.bulletGraphicPool == null)
            {
                // Create here because it needs no data, nor the scene beign ready
                // Can be placed in its own method later if needed
                dataSet.bulletGraphicPool = new MockBulletGraphicsPool(null, null);
            }
            return dataSet.bulletGraphicPool;
        }
        set
        {
            dataSet.bulletGraphicPool = value;
        }
    }

    public static MapManager mapManager
    {
        get
        {
            return dataSet.mapManager;
        }
        set
        {
            dataSet.mapManager = value;
        }
    }

    public static bool NeedsMapManager()
    {
        return dataSet.mapManager == null;
    }

    public static Map map
    {
        get
        {
            return dataSet.map;
        }
        set
        {
            dataSet.map = value;
        }
    }

    public static bool NeedsMap()
    {
        return dataSet.map == null;
    }

    public static MapModel mapModel
    {
        get
        {
            return dataSet.mapModel;
        }
        set
        {
            dataSet.mapModel = value;
        }
    }

    /// <summary>
    /// Unlike the other checks this one is private, so outside code cannot ask whether the map
    /// model is missing.
    /// </summary>
    private static bool NeedsMapModel()
    {
        return dataSet.mapModel == null;
    }

    public static BlockManager blockManager
    {
        get
        {
            return dataSet.blockManager;
        }
        set
        {
            dataSet.blockManager = value;
        }
    }

    public static bool NeedsBlockManager()
    {
        return dataSet.blockManager == null;
    }

    /// <summary>
    /// Used to refer to the ScreenManager.
    /// </summary>
    public static ScreenManager screenManager
    {
        get
        {
            return dataSet.screenManager;
        }
        set
        {
            dataSet.screenManager = value;
        }
    }

    /// <summary>
    /// Used to refer to the CardDatabase.
    /// </summary>
    public static CardDatabase cardDatabase
    {
        get
        {
            // Created on first read; NeedsCardDatabase reads the field directly, so it stays true
            // until this getter or the setter has run in the current location.
            if (dataSet.cardDatabase == null)
            {
                dataSet.cardDatabase = new CardDatabase();
            }

            return dataSet.cardDatabase;
        }
        set
        {
            dataSet.cardDatabase = value;
        }
    }

    /// <summary>
    /// Used to refer to the AudioManager
    /// </summary>
    public static AudioManager audioManager
    {
        get
        {
            // A FakeAudioManager stands in when nothing is set, so after any read of this property
            // NeedsAudioManager, and Needs("AudioManager"), report false even though no real
            // manager was assigned.
            if (dataSet.audioManager == null)
            {
                dataSet.audioManager = new FakeAudioManager();
            }

            return dataSet.audioManager;
        }
        set
        {
            dataSet.audioManager = value;
        }
    }

    public static bool NeedsAudioManager()
    {
        return dataSet.audioManager == null;
    }

    public static bool NeedsCardDatabase()
    {
        return dataSet.cardDatabase == null;
    }

    /// <summary>
    /// Used to refer to the Hud Mock which the unit placement 
    /// system is going to use.
    /// </summary>
    public static IHudModel hudModel
    {
        get {
            return dataSet.hudModel;
        }
        set {
            dataSet.hudModel = value;
        }
    }

    public static bool NeedsHudModel()
    {
        return dataSet.hudModel == null;
    }
    
    /// <summary>
    /// Our Hud Output in Monobehaviour form.
    /// </summary>
    public static HudOutput hudOutput
    {
        get {
            return dataSet.hudOutput;
        }
        set {
            dataSet.hudOutput = value;
        }
    }

    public static bool NeedsHudOutput()
    {
        return dataSet.hudOutput == null;
    }

    /// <summary>
    /// Used to refer to the Values the place units systems uses.
    /// </summary>
    public static PlaceUnitSystemValues placeUnitsValues
    {
        get {
            return dataSet.placeUnitsValues;
        }
        set {
            dataSet.placeUnitsValues = value;
        }
    }

    public static LedgeFinder ledgeFinder
    {
        get {
            return dataSet.ledgeFinder;
        }
        set {
            dataSet.ledgeFinder = value;
        }
    }

    public static AdvertisingManager adManager
    {
        get
        {
            return dataSet.adManager;
        }
        set
        {
            dataSet.adManager = value;
        }
    }

    public static bool NeedsAdManager()
    {
        return dataSet.adManager == null;
    }

    public static bool HasAdManager()
    {
        return !NeedsAdManager();
    }

    public static ExecuteOnApplicationPause onApplicationPauseManager
    {
        get
        {
            return dataSet.onApplicationPauseManager;
        }
        set
        {
            dataSet.onApplicationPauseManager = value;
        }
    }

    public static bool NeedsOnApplicationPauseManager()
    {
        return dataSet.onApplicationPauseManager == null;
    }

    public static bool HasOnApplicationPauseManager()
    {
        return !NeedsOnApplicationPauseManager();
    }

    /// <summary>
    /// Used to refer to the SpellService.
    /// </summary>
    public static SpellService spellService
    {
        get {
            // Built on first read; ResetData clears it, so a read after a reset yields a new
            // SpellService.
            if( dataSet.spellService == null){
                dataSet.spellService = new SpellService();
            }
            return dataSet.spellService;
        }
        set {
            dataSet.spellService = value;
        }
    }

    /// <summary>
    /// Used to refer to the network client game.
    /// </summary>
    public static UnifiedNetworkClientGame clientGame
    {
        get {
            return dataSet.clientGame;
        }
        set {
            dataSet.clientGame = value;
        }
    }

    public static bool isPlayer1{
        get{
            return dataSet.isPlayer1;
        }
        set{
            dataSet.isPlayer1 = value;
        }
    }

    public static ClusterManager clusterManager {
        get{
            return dataSet.clusterManager;
        }
        set{
            dataSet.clusterManager = value;
        }
    }

    public static PopupManager popupManager {
        get{
            return dataSet.popupManager;
        }
        set{
            dataSet.popupManager = value;
        }
    }

    public static LookingForMatchPanel lookingForMatchPanel{
        get{
            return dataSet.lookingForMatchPanel;
        }
        set{
            dataSet.lookingForMatchPanel = value;
        }
    }

    public static ISaveData SaveSystem {
        get {
            // Created lazily with the default save implementation unless a caller assigned one
            // first; assigning null makes the next read create a new default.
            if(saveSystem == null)
                saveSystem = new PlayerPrefsGameSparksSaveData();
            return saveSystem;
        }
        set {
            saveSystem = value;
        }
    }
    public static IAnalyticsDispatcheable AnalyticsDispatcher {
        get {
            // There is no setter, so the instance built on first read is the only dispatcher for
            // the rest of the run.
            if(analyticsDispatcher == null)
                analyticsDispatcher = new AnalyticsDispatcherUnity();
            return analyticsDispatcher;
        }
    }

    public static ConnectionManager connectionManager{
        get {
            return dataSet.connectionManager;
        }
        set{
            dataSet.connectionManager = value;
        }
    }

    public static TutorialManager tutorialManager {
        get
        {
            // Reading this getter creates a mock while there is no manager; the mock still counts
            // as needing the real one (NeedsRealTutorialManager), so reading it early does not keep
            // the menu or a tutorial scene from creating the real manager.
            if(dataSet.tutorialManager == null)
            {
                Debug.Log("Creating MockTutorialManager");
                // The mock is not passed to DontDestroyOnLoad, unlike the real manager built in
                // CreateRealTutorialManager, so Unity destroys it with the scene it was made in.
                GameObject mockTutorialManager = new GameObject("MockTutorialManager");
                dataSet.tutorialManager = mockTutorialManager.AddComponent<MockTutorialManager>();
            }
            return dataSet.tutorialManager;
        }
        set
        {
            dataSet.tutorialManager = value;
        }
    }
    
    public static bool NeedsRealTutorialManager()
    {
        return dataSet.tutorialManager == null || dataSet.tutorialManager is MockTutorialManager;
    }

    public static void CreateRealTutorialManager()
    {
        // Does not look at the current value: each call builds a new persistent GameObject and
        // overwrites the reference, whether it held nothing, a mock or a real manager.
        GameObject realTutorialManager = new GameObject("TutorialManager");
        GameObject.DontDestroyOnLoad(realTutorialManager);
        dataSet.tutorialManager = realTutorialManager.AddComponent<TutorialManager>();
        // The skip component is added and initialized only when ABTest_SkipTutorial.flag is set
        // and the save system says the tutorial is not yet done, and this happens before
        // InitTutorialManager runs.
        if (ABTest_SkipTutorial.flag && !SaveSystem.IsTutorialCompleted())
        {
            dataSet.tutorialManager.gameObject.AddComponent<SkipTutorial>();
            dataSet.tutorialManager.gameObject.GetComponent<SkipTutorial>().Initialize();
        }

        dataSet.tutorialManager.InitTutorialManager();
        dataSet.tutorialManager.BroadcastUpdate();
    }

    /// <summary>
    /// If you use this properly, it can be a method for finding bugs. 
    /// Remember to log the locator as calculated, every step.
    /// </summary>
    public static FileLogger checksumLogger
    {
        get {
            return dataSet.checksumLogger;
        }
        set {
            dataSet.checksumLogger = value;
        }
    }

    public static CardRewardsManager cardRewardsManager
    {
        get {
            // Getter-only and created on demand; ResetData does not clear this field, so the same
            // instance survives ResetAllServiceLocatorReferences.
            if(dataSet.cardRewardsManager == null){
                dataSet.cardRewardsManager = new CardRewardsManager();
            }
            return dataSet.cardRewardsManager;
        }
    }

    public static ChestManager chestManager
    {
        get {
            // Same pattern as cardRewardsManager: made on first read, no setter, and kept through
            // ResetData.
            if(dataSet.chestManager == null){
                dataSet.chestManager = new ChestManager();
            }
            return dataSet.chestManager;
        }
    }

    public static bool HasChestOpeningUIManager()
    {
        // Reports presence directly, the opposite sense of the Needs checks; no instance is ever
        // created here.
        return dataSet.chestOpeningUIManager != null;
    }

    public static ChestOpeningUIManager chestOpeningUIManager
    {
        get{
            return dataSet.chestOpeningUIManager;
        }
        set{
            dataSet.chestOpeningUIManager = value;
        }
    }

    public static bool HasQuestManager()
    {
        return dataSet.questManager != null;
    }

    public static QuestManager questManager
    {
        get {
            return dataSet.questManager;
        } 
        set {
            dataSet.questManager = value;
        }
    }

    public static SessionManager sessionManager
    {
        get {
            return dataSet.sessionManager;
        } 
        set {
            dataSet.sessionManager = value;
        }
    }

    public static bool HasSessionManager()
    {
        return dataSet.sessionManager != null;
    }
}

/// <summary>
/// Holds one location's service references; ServiceLocator creates one per slot on first use and
/// never replaces it, only clears it with ResetData.
/// </summary>
public class ServiceLocatorData{
    
    public Simulation simulation;

    public BulletPool bulletPool;
    public BulletGraphicsPool bulletGraphicPool;

    public MapManager mapManager;
    public Map map;
    public MapModel mapModel;

    public BlockManager blockManager;

    public CardDatabase cardDatabase;

    public PlaceUnitSystemValues placeUnitsValues;
    public LedgeFinder ledgeFinder;
    public UnifiedNetworkClientGame clientGame;
    public IHudModel hudModel;
    public SpellService spellService;
    public ClusterManager clusterManager;
    public FileLogger checksumLogger;
    public TutorialManager tutorialManager;
    public CardRewardsManager cardRewardsManager;
    public ConnectionManager connectionManager;
    public AdvertisingManager adManager;
    public AudioManager audioManager;
    public ExecuteOnApplicationPause onApplicationPauseManager;
    public PopupManager popupManager;
    public LookingForMatchPanel lookingForMatchPanel;
    public ChestManager chestManager;
    public SessionManager sessionManager;
    public ChestOpeningUIManager chestOpeningUIManager;
    public QuestManager questManager;
    public HudOutput hudOutput;

    // Boolean to check in a simple way if this is the player 1.
    public bool isPlayer1 = true; 
    //Set to screenmanager from the beginning
    public ScreenManager screenManager = new ScreenManager();

    /// <summary>
    /// Nulls most references and sets isPlayer1 back to true; audioManager, adManager,
    /// onApplicationPauseManager, cardRewardsManager, chestManager, sessionManager,
    /// chestOpeningUIManager, questManager and screenManager are not touched and keep their
    /// instances across a reset.
    /// </summary>
    public void ResetData(){
        simulation = null;
        bulletPool = null;
        bulletGraphicPool = null;
        mapManager = null;
        map = null;
        mapModel = null;
        blockManager = null;
        cardDatabase = null;
        placeUnitsValues = null;
        ledgeFinder = null;
        clientGame = null;
        hudModel = null;
        spellService = null;
        isPlayer1 = true;
        clusterManager = null;
        checksumLogger = null;
        popupManager = null;
        clusterManager = null;
        tutorialManager = null;
        lookingForMatchPanel = null;
        hudOutput = null;

        // The connection manager gets CleanUp before its reference is dropped, the one service
        // here that is told it is being released; when it is already null nothing happens.
        if( connectionManager != null ) {
            connectionManager.CleanUp();
            connectionManager = null;
        }
    }
}
