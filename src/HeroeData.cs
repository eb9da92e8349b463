/*
 * Editor-created asset describing one hero: name, avatar image and animator, id and description,
 * skin texture, deck bar colour and stats. It also holds weapon image and text, a hands-and-weapon
 * prefab, right and left hand prefabs for third person, AI and spell counts, and collider box
 * offsets for the standing, covertRun, run and jump states.
 */
using UnityEngine;




[System.Serializable]
[CreateAssetMenu(fileName = "Heroe", menuName = "Heroes/HeroCard", order = 1)]
public class HeroeData : ScriptableObject
{
    [Header("Identity")]
    public string name;
    public Sprite avatarImage;
    public RuntimeAnimatorController avatarAnimationController;
    public int id;
    [TextArea(10, 10)]
    public string heroeDescription;

    [Header("Skin")]
    public Texture skin;

    [Header("DeckBarColor")]
    public Color32 deckBarColor;

    [Header("Heroe Stats")]
    public OurPlayerStats heroStats;

    [Header("Weapon Information")]
    public Sprite weaponImage;
    [TextArea(10, 10)]
    public string weaponDescription;


    [Header("Weapon and hands prefab")]
    [Space(5)]
    public CharacterWeaponAnimation handsModelPrefab;
    [Header("Third person weapon prefabs")]
    public GameObject rightHandWeaponPrefab;
    public GameObject LeftHandWeaponPrefab;

    [Header("Ai's")]
    [Space(10)]
    public int numberOfAi;

    [Header("Spells")]
    [Space(10)]
    public int numberOfSpells;

    [Header("Colliders Offsets")]
    public ColliderBoxPerAnimationOffsets standingOffsets;
    public ColliderBoxPerAnimationOffsets covertRunOffsets;
    public ColliderBoxPerAnimationOffsets runOffsets;
    public ColliderBoxPerAnimationOffsets jumpOffsets;


}
