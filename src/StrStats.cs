using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class StrStats{
    public int sendingLayer;
    public int baseStr = 2;
    public int strAgainstMeleeAI = 100;
    public int strAgainstRangeAI = 100;
    public int strAgainstTankAI = 100;
    public int strAgainstPlayer = 100;
    public string shooter = string.Empty;
    public StrStats(int _baseStr, int _melee, int _range, int _tank, int _player, int _layer, string _shooter){
		baseStr = _baseStr;
		strAgainstMeleeAI = _melee;
		strAgainstRangeAI = _range;
		strAgainstTankAI = _tank;
		strAgainstPlayer = _player;
        sendingLayer = _layer;
        shooter = _shooter;
	}
    public StrStats(StrStats other) {
        baseStr = other.baseStr;
        strAgainstMeleeAI = other.strAgainstMeleeAI;
        strAgainstRangeAI = other.strAgainstRangeAI;
        strAgainstTankAI = other.strAgainstTankAI;
        strAgainstPlayer = other.strAgainstPlayer;
        sendingLayer = other.sendingLayer;
        shooter = other.shooter;
    }

}
