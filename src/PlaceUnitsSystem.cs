using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places units on the block map and keeps the last accepted position per unit index in
/// usedPositions, so a later request for the same index can move it without colliding with its own
/// old spot.
/// </summary>
public class PlaceUnitsSystem {

    /// <summary>
    /// One entry per unit index; TryToAllocateUnit and TryToGetAllocationPoint replace an existing
    /// entry rather than adding a second one.
    /// </summary>
    public List<VectorIndex> usedPositions = new List<VectorIndex>();
 
    // Inspector Stuff - only for debuggin.
    public bool allowDebugs;
 
    // The height the ray starts
    private float heightForRay;
 
    // Two ranges: 1st range - blocks a unit is checked agains to see if they are above him. 
    private int blocksToCheckAbove;
 
    // 2nd range -The amount of cubes distance and the maximo height difference 
    // any unit has to be from the position to be told the position is occupied.
    private int blocksToCheckAround;
    private Vector3i pos;
    private Vector3 rayPos;
    private Ray ray;

    /// <summary>
    /// laps, counter and retryForLaps are shared walk state for GetNewPositionToTry; both
    /// surrounding-block searches reset all three before walking.
    /// </summary>
    private int laps;
    private int counter;
    private int retryForLaps;
    /// <summary>
    /// Set only when the ray found no terrain, and cleared only by GetSpawnPoint, so it can stay
    /// true from an earlier call made elsewhere.
    /// </summary>
    private bool nullBecauseOfNoTerrain;

    // Keeping my positions here, to avoid problems when recreating this system.
    private List<HeightAndDobleVectorRequest> specialHighCoordinates = new List<HeightAndDobleVectorRequest>();

    /// <summary>
    /// This constructor also publishes its values to ServiceLocator, so a system rebuilt later
    /// through the other constructor gets the same settings.
    /// </summary>
    public PlaceUnitsSystem(float _heightForRay, int _blocksToCheckAbove, int _blocksToCheckAround) {
        heightForRay = _heightForRay;
        blocksToCheckAbove = _blocksToCheckAbove;
        blocksToCheckAround = _blocksToCheckAround;

        ServiceLocator.placeUnitsValues = new PlaceUnitSystemValues(_heightForRay, _blocksToCheckAbove, _blocksToCheckAround);
    }

    public PlaceUnitsSystem(PlaceUnitSystemValues _values){
        heightForRay = _values.heightForRay;
        blocksToCheckAbove = _values.blocksToCheckAbove;
        blocksToCheckAround = _values.blocksToCheckAround;
    }

    public VectorAvaliable PositionOfTerrainBelowPoint(Vector3 _wantedPosition){
        
        // Inside a registered high area, both the ray start and the search length are raised by
        // the same amount. With a requested height of 4, the ray starts 4 higher and looks 19
        // blocks down.
        float positionHeightAdjust = SpecialHeightValue(_wantedPosition);

        rayPos = new Vector3(_wantedPosition.x,heightForRay + positionHeightAdjust ,_wantedPosition.z);
        ray = new Ray(rayPos, Vector3.down);
        float distanceToLook = 15 + positionHeightAdjust;

        DataBlock data = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, distanceToLook, out pos, out Vector3i _placeCube, true);
        
        // isNull is true when the ray hit nothing, so pos is not a valid ground block in that
        // case.
        return new VectorAvaliable(pos, data.IsEmpty());
    }

    public bool IsWantedPositionAWallOrWindow(Vector3 _terrainPos){
        //Shooting a ray upwards to see if it bumps into something
        ray = new Ray(_terrainPos, Vector3.up);
        // Looks up at most blocksToCheckAbove blocks; any block hit means the ground is covered,
        // such as under a wall top or window ledge.
        DataBlock data = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, blocksToCheckAbove, out pos, out Vector3i _outsideCoordinate, true);

        return !data.IsEmpty();
    }

    public VectorAvaliable GetRequestedPositionIfAvaliable(Vector3 _wantedPosition){
        
        // Terrain under the wanted position.
        VectorAvaliable terrainPosition = PositionOfTerrainBelowPoint(_wantedPosition);

        if(terrainPosition.isNull) {
            // No terrain
            nullBecauseOfNoTerrain = true;
            // The flag is set here so GetSpawnPoint can tell a missing floor apart from an
            // occupied or covered spot, since both come back as isNull.
            return new VectorAvaliable(terrainPosition.vector3, true);
        }

        if( IsWantedPositionAWallOrWindow(terrainPosition.vector3) ){
            return new VectorAvaliable(terrainPosition.vector3, true);
        }
        return terrainPosition;  
    }

    public bool isAnotherUnitPlacedCloseToPoint(Vector3 _wantedPosition, int _index){
        //Finding the index of the Vector or return -1 (don't find it)
        int originalVectorIndex = usedPositions.FindIndex(item => item.index == _index) ;
        for (int i = 0; i < usedPositions.Count; i++) {
            // Is not this unit index and is within 
            if(i != originalVectorIndex &&
               _wantedPosition.x > usedPositions[i].pos.x - blocksToCheckAround && 
               _wantedPosition.x < usedPositions[i].pos.x + blocksToCheckAround &&
               _wantedPosition.z > usedPositions[i].pos.z - blocksToCheckAround &&
               _wantedPosition.z < usedPositions[i].pos.z + blocksToCheckAround ) {
                   return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves one block per call in a growing square spiral around the start point. counter picks
    /// the direction, and retryForLaps repeats a step once for each finished lap, so the sides get
    /// longer.
    /// </summary>
    private Vector3 GetNewPositionToTry(Vector3 _workingPosition){
        switch(counter)
        {
            case 0:
            case 6:
            case 7:
                _workingPosition.z++;
                break;
            case 1:
                _workingPosition.x++;
                break;
            case 2:
            case 3:
                _workingPosition.z--;
                break;
            case 4:
            case 5:
                _workingPosition.x--;
                break;
            // On the first lap, step 8 also moves diagonally out and restarts the spiral one ring
            // wider. On later laps the walk reaches step 9 for that.
            case 8:
                _workingPosition.x++;
                if(laps == 0){
                    _workingPosition.z++;
                    counter = 1;
                    laps ++;
                }
                break;
            case 9:
                _workingPosition.z++;
                _workingPosition.x++;
                counter = 1;
                laps++;
                break;
        }

        // Holds counter on the same direction until the step has been repeated laps+1 times.
        if(retryForLaps < laps){
            retryForLaps ++;
        }else{
            retryForLaps = 0;
            counter ++;
        }
        return _workingPosition;
    }

    /// <summary>
    /// Picks integer x and z at least a tenth of the map size from each edge. On a 100-wide map x
    /// falls in [10, 90), since Random.Range with ints excludes the max. y is 0 because the
    /// downward ray sets the height.
    /// </summary>
    private Vector3 ObtainRandomPointBetweenMap(){
        Vector3 mapSize = ServiceLocator.simulation.map.maxBlockPosition;

        int positionX = (int)mapSize.x;
        int positionZ = (int)mapSize.z;

        int borders = positionX/10;
        int borderZ = positionZ/10;

        int randomPositionX = UnityEngine.Random.Range(borders, positionX - borders);
        int randomPositionZ = UnityEngine.Random.Range(borderZ, positionZ - borderZ);

        Vector3 _resultPosition = new Vector3(randomPositionX,0,randomPositionZ);

        return _resultPosition;
    }

    private Vector3 ObtainRandomPointBetweenMapCloseBy(Vector3 _currentAiPosition, float _maxDistance, float _minDistance) {
        Vector3 mapSize = ServiceLocator.simulation.map.maxBlockPosition;

        int mapSizeX = (int)mapSize.x;
        int mapSizeZ = (int)mapSize.z;

        int borders = mapSizeX/10;
        int borderZ = mapSizeZ/10;

        // Chooses a random side. The offset then flips if the far end would leave the inner border
        // band, so the range stays on the map.
        bool randomBool = Random.value > 0.5f;
        if(!randomBool){
            _minDistance = _minDistance * -1;
            _maxDistance = _maxDistance * -1;
        }

        // X1 and X2 form a band between min and max distance from the current position. When
        // negated, X2 is below X1, and Unity's int Random.Range still returns a value between the
        // two.
        int randomPositionX1 = (int)(_currentAiPosition.x + (_minDistance));
        int randomPositionX2 = (int)(_currentAiPosition.x + (_maxDistance));

        // checking to be sure, that the distances are incluided in the vector.
        if(randomPositionX2 < borders || randomPositionX2 > mapSizeX-borders){
            _minDistance = _minDistance * -1;
            _maxDistance = _maxDistance * -1;
            randomPositionX1 = (int)(_currentAiPosition.x + (_minDistance));
            randomPositionX2 = (int)(_currentAiPosition.x + (_maxDistance));
        }

        // Z picks its own side, so the point can land in any of the four diagonal quadrants.
        randomBool = Random.value > 0.5f;
        if(!randomBool){
            _minDistance = _minDistance * -1;
            _maxDistance = _maxDistance * -1;
        }

        int randomPositionZ1= (int)(_currentAiPosition.z + (_minDistance));
        int randomPositionZ2 = (int)(_currentAiPosition.z + (_maxDistance));

        // checking to be sure, that the distances are incluided in the vector.
        if(randomPositionZ2 < borderZ || randomPositionZ2 > mapSizeZ-borderZ){
            _minDistance = _minDistance * -1;
            _maxDistance = _maxDistance * -1;
            randomPositionZ1 = (int)(_currentAiPosition.z + (_minDistance));
            randomPositionZ2 = (int)(_currentAiPosition.z + (_maxDistance));
        }

        // Each axis is offset by the chosen distance, so the point is never straight along an axis
        // from the current position.
        int randomPositionX = UnityEngine.Random.Range(randomPositionX1, randomPositionX2);
        int randomPositionZ = UnityEngine.Random.Range(randomPositionZ1, randomPositionZ2);

        Vector3 _resultPosition = new Vector3(randomPositionX,0,randomPositionZ);

        return _resultPosition;
    }

    /// <summary>
    /// Accepts only ground that is found, uncovered and clear of other units. It records the spot
    /// before teleporting, and a failed try leaves no trace.
    /// </summary>
    public bool TryToAllocateUnit(IGameCharacter _unit, Vector3 wantedPosition, int _index){
        VectorAvaliable terrainToAllocate = GetRequestedPositionIfAvaliable(wantedPosition);
        
        if( !terrainToAllocate.isNull && !isAnotherUnitPlacedCloseToPoint(terrainToAllocate.vector3, _index)){

            //Finding the index of the Vector or return -1 (don't find it)
            int originalVectorIndex = usedPositions.FindIndex(item => item.index == _index);
            if(originalVectorIndex >= 0) {
                 //Just update the position, to the new one.
                usedPositions[originalVectorIndex] = new VectorIndex(terrainToAllocate.vector3, _index);
            }else {
                //Just add in case there wasn't one with this index already.
                usedPositions.Add(new VectorIndex(terrainToAllocate.vector3, _index));
            }

            // The half-block offset on x and z puts the unit in the centre of the block rather
            // than on its corner.
            _unit.TeleportTo(terrainToAllocate.vector3 + new Vector3(0.5f,0f,0.5f));
            return true;
        }
        return false;
    }

    public bool TryAllocatingInSurroundingBlocks(IGameCharacter _unit, Vector3 _wantedPosition, int _index) {
        
        // 30 spiral steps cover roughly the first two to three rings around the start point.
        int tries = 30;
        bool finished = false;
        laps = 0;
        counter = 0;
        retryForLaps = 0;
        while(tries > 0 && !finished){
            _wantedPosition = GetNewPositionToTry(_wantedPosition);
            finished = TryToAllocateUnit(_unit, _wantedPosition, _index);
            if(finished) return true;
            tries --;
        }
        return false;
    }

    /// <summary>
    /// Same checks as TryToAllocateUnit but without moving a unit. It also records the spot, so the
    /// index counts as placed there from now on.
    /// </summary>
    private VectorAvaliable TryToGetAllocationPoint(Vector3 wantedPosition, int _index){
        VectorAvaliable terrainToAllocate = GetRequestedPositionIfAvaliable(wantedPosition);
        
        if( !terrainToAllocate.isNull ) {
            if(!isAnotherUnitPlacedCloseToPoint(terrainToAllocate.vector3, _index)){

                //Finding the index of the Vector or return -1 (don't find it)
                int originalVectorIndex = usedPositions.FindIndex(item => item.index == _index);
                // if the unit was already placed, just move him somewhere else.
                if(originalVectorIndex >= 0) {
                    // Just update the position, to the new one.
                    usedPositions[originalVectorIndex] = new VectorIndex(terrainToAllocate.vector3, _index);
                }else {
                    // Just add in case there wasn't one with this index already.
                    usedPositions.Add(new VectorIndex(terrainToAllocate.vector3, _index));
                }
                return terrainToAllocate;
            }
            // The position is occupied.
            terrainToAllocate.isNull = true;
            if(allowDebugs) Debug.Log("<color=orange>There was another Unit in this block or close by </color>");
        }
        return terrainToAllocate;
    }

    private VectorAvaliable TryGettingAllocationInSurroundingBlocks(Vector3 _wantedPosition, int _index) {
        
        // Starts as null, so the loop runs at least once.
        VectorAvaliable terrain = new VectorAvaliable(Vector3.zero,true);
        int tries = 30;
        laps = 0;
        counter = 0;
        retryForLaps = 0;
        // try below every step from the center.
        while(tries > 0 && terrain.isNull){
            _wantedPosition = GetNewPositionToTry(_wantedPosition);
            if(allowDebugs) Debug.Log("tryingPosition:" + _wantedPosition);
            terrain = TryToGetAllocationPoint(_wantedPosition, _index);
            if(!terrain.isNull){
                if(allowDebugs) Debug.Log("<color=blue>----Position found:"+ terrain.vector3 +"</color>");
                return terrain;
            }
            tries --;
        }
        return terrain;
    }

    public void SpawnUnitAtRandomPoint(IGameCharacter _unit, int _index){
        Vector3 spawnPoint = ObtainRandomPointBetweenMap();

        // Hack in order to offset the "floor" - when using floor width in the future, make it better.
        spawnPoint = spawnPoint + new Vector3(0.5f,0f,0.5f);

        // The wanted point is offset once here, and GetSpawnPoint adds its own offset again to the
        // result.
        Vector3 validSpawnPoint = GetSpawnPoint(spawnPoint, _index);
        SpawnUnit(_unit, validSpawnPoint, _index);
    }

    public void SpawnUnit(IGameCharacter _unit, Vector3 _wantedPosition, int _index) {

        bool tryLocation = TryToAllocateUnit(_unit,_wantedPosition, _index);
        // When both the spot and the spiral fail, the unit is not moved and no position is
        // recorded.
        if(!tryLocation) {
            bool trySearching = TryAllocatingInSurroundingBlocks(_unit, _wantedPosition, _index);
            if(trySearching == true) return;
        }
    }

    public Vector3 GetRandomSpawnPoint(int _index) {
        Vector3 spawnPoint = ObtainRandomPointBetweenMap();

        // Hack in order to offset the "floor" - when using floor width in the future, make it better.
        spawnPoint = spawnPoint + new Vector3(0.5f,1f,0.5f);

        return GetSpawnPoint(spawnPoint, _index);
    }

    public Vector3 GetRandomSpawnPointCloseBy(Vector3 _actualPosition, float _maxDistance, float _minimumDistance) {
        Vector3 spawnPoint = ObtainRandomPointBetweenMapCloseBy(_actualPosition,_maxDistance, _minimumDistance);

        // Hack in order to offset the "floor" - when using floor width in the future, make it better.
        spawnPoint = spawnPoint + new Vector3(0.5f,1f,0.5f);

        // -20 marks a nearby search. No unit uses this index, so no unit is excluded from the
        // proximity check, and SearchSurroundingsAndReturnPos skips the upward search for it.
        return GetSpawnPoint(spawnPoint, -20);
    }

    public Vector3 GetSpawnPoint(Vector3 _wantedPosition, int _index) {

        nullBecauseOfNoTerrain = false;

        VectorAvaliable freeVectorToUse = TryToGetAllocationPoint(_wantedPosition, _index);
        // Missing terrain restarts with a new random map point. This repeats, without a limit,
        // until a point with ground is found.
        if(nullBecauseOfNoTerrain){
            // No terrain here, so get another random position.
            return GetRandomSpawnPoint(_index);
        }
        // Hack in order to offset the "floor" - when using floor width in the future, make it better.
        return SearchSurroundingsAndReturnPos(freeVectorToUse, _index) + new Vector3(0.5f,1f,0.5f);
    }

    /// <summary>
    /// Tries the spiral around the blocked ground first, then stacked space above it. For index
    /// -20, the blocked spot itself is returned so no new nearby search starts again from here.
    /// </summary>
    private Vector3 SearchSurroundingsAndReturnPos(VectorAvaliable _v, int _index) {
        if(_v.isNull) {
            VectorAvaliable positionFound = TryGettingAllocationInSurroundingBlocks(_v.vector3, _index);
            if(!positionFound.isNull) {
                return positionFound.vector3;
            }else {
                //Room was never found around, usually when I'm trying to place close to a AI.
                if(_index == -20) {
                    return _v.vector3;
                 }
               return LookUpwardsForAvaliableSpot(_v.vector3);
            }      
        } else {
            return _v.vector3;
        }
    }

    /// <summary>
    /// Climbs from blocked ground through the solid blocks above, looking for a hit block with free
    /// room over it. The total climb is kept within 10 blocks.
    /// </summary>
    private Vector3 LookUpwardsForAvaliableSpot(Vector3 _terrainPos) {
        ray = new Ray(_terrainPos, Vector3.up);       
        DataBlock data = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, 10, out pos, out Vector3i _outsideCoordinate, true);
        Vector3 emptyCube = new Vector3(0,0,0);
        for (int i = 0; i < 10; i++) {
            if(!data.IsEmpty()) {
                emptyCube = new Vector3(pos.x, pos.y, pos.z);
                if(IsWantedPositionAWallOrWindow(emptyCube)) {
                    ray = new Ray(emptyCube, Vector3.up);
                    // Each later ray is shortened by i, so the ray lengths stay within the
                    // 10-block budget.
                    data = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, 10 - i, out pos, out _outsideCoordinate, true);
                    
                } else {
                    // Setting i to 10 ends the loop, with emptyCube as the found spot.
                    i = 10;
                }
            }
        }
        // When no block was hit, the method gives up climbing and picks a point 5 to 15 blocks
        // away, with GetSpawnPoint's index -20 rules.
        if(data.IsEmpty()) {
            return GetRandomSpawnPointCloseBy(_terrainPos,15, 5);
        }
        return emptyCube;
    }

    /// <summary>
    /// Adds the special high terrain to a list of specialHighCoordinates that contains this positions, so if a A.I tries to spawn in them,
    /// this system is goind to replace the height of the spawn point to be put in the "air" up on top of this vectors in the height 
    /// specified on the parameters.
    /// </summary>
    public void AddSpecialHighTerrain(Vector3 _startPoint, Vector3 _endPoint, float _requestedHeight) {
        HeightAndDobleVectorRequest highCoordinates = new HeightAndDobleVectorRequest(_startPoint, _endPoint, _requestedHeight);
        specialHighCoordinates.Add(highCoordinates);
    }

    private float SpecialHeightValue(Vector3 _wantedPosition) {
        for (int i = 0; i < specialHighCoordinates.Count; i++) {
             // Bounds are strict on both axes, and y is ignored. When areas overlap, the first one
             // added wins.
             if(_wantedPosition.x > specialHighCoordinates[i].startVector.x && _wantedPosition.x < specialHighCoordinates[i].endVector.x &&
                _wantedPosition.z > specialHighCoordinates[i].startVector.z && _wantedPosition.z < specialHighCoordinates[i].endVector.z) {
                    return specialHighCoordinates[i].requestedHeight;
             }
        }
        return 0;
    }

    private class HeightAndDobleVectorRequest {
        public Vector3 startVector;
        public Vector3 endVector;
        public float requestedHeight;
        public HeightAndDobleVectorRequest(Vector3 _startVector, Vector3 _endVector, float _height) {
            startVector = _startVector;
            endVector = _endVector;
            requestedHeight = _height;
        }
    }

    // Just holding the vector position and the index, so if I'm rebuilding the cube in the position, 
    // Since it was used before I can't see this as being avaliable.
    public class VectorIndex {
        public Vector3 pos;
        public int index;
        public VectorIndex(Vector3 _pos, int _index) {
            pos = _pos;
            index = _index;
        }
    }
}
