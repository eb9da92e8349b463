/*
 * On Awake, picks one of eleven fixed names at random and saves it as the player name through the
 * save system.
 */
using UnityEngine;

public class CreateRandomName : MonoBehaviour
{
    private void Awake()
    {
        GetRandomName();
    }

    private void GetRandomName()
    {
        // The integer Random.Range excludes its max, so keys 0 to 10 each hit a case and the value
        // assigned before the switch is always replaced.
        int randomNameKey = UnityEngine.Random.Range(0, 11);
        string randName = "Juanito";
        switch (randomNameKey)
        {
            case 0:
                randName = "Johnson";
                break;
            case 1:
                randName = "Steve";
                break;
            case 2:
                randName = "Compa";
                break;
            case 3:
                randName = "El macho";
                break;
            case 4:
                randName = "Chorizard";
                break;
            case 5:
                randName = "Rambo";
                break;
            case 6:
                randName = "Don chido";
                break;
            case 7:
                randName = "Guess who";
                break;
            case 8:
                randName = "Terminator";
                break;
            case 9:
                randName = "Jedi";
                break;
            case 10:
                randName = "Mr. Mystery";
                break;
        }

        ServiceLocator.SaveSystem.SetPlayerName(randName);
    }
}
