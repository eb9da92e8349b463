using UnityEngine;

/// <summary>
/// Handles using the custom Unity Random
/// </summary>
public class RandomManager : Steppable, Snapshotable {

    /// <summary>
    /// The Random state that belongs to this instance. Unity's Random is global, so another user
    /// can change it between SetMyRandom and SaveMyRandom.
    /// </summary>
    Random.State currentState;
    bool started;

    public RandomManager(){

    }

    public RandomManager(int randomSeed){
        Initialize(randomSeed);
    }

    public void Initialize(int randomSeed){
        // InitState resets the global generator, so the state has to be saved right away, before
        // anything else draws from it.
        Random.InitState(randomSeed);
        SaveMyRandom();
        started = true;
    }

    /// <summary>
    /// In case the Random class variable isnt storing this 
    /// instance's state, this function should be called, before 
    /// calling remembering to save it, after you have finished 
    /// using it, to do we simply call SaveMyRandom.
    /// </summary>
    public void SetMyRandom(){
        Random.state = currentState;
    }

    public void SaveMyRandom(){
        currentState = Random.state;
    }   

    //* STEPABLE *//
    public string GetName()
    {
        return "RandomManager";
    }

    public void Step(int _step, float _dt)
    {
        
    }

    //* SNAPSHOTABLE *//
    public Snapshot CreateSnapshot()
    {
        return new RandomManagerSnapshot(currentState);
    }

    /// <summary>
    /// Restore the state of the random class, saved in the Snapshot
    /// </summary>
    public void RestoreSnapshot(Snapshot _snapshot, int step)
    {
        RandomManagerSnapshot _randomSnapshot = _snapshot as RandomManagerSnapshot;
        currentState = _randomSnapshot.randomSavedState;
    }

    public int CreateChecksum()
    {
        // Always 0, so the random state never takes part in checksum comparison.
        return 0;
    }
}

public class RandomManagerSnapshot : Snapshot {

    public Random.State randomSavedState;

    public RandomManagerSnapshot(Random.State _stateToSave){
        randomSavedState = _stateToSave;
    }
}
