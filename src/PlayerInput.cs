/*
 * Holds one step's player input in packed form: movement axes as bytes, look deltas as fixed-point
 * shorts, jump, shoot and reload as bits of one flags byte, and the spell as two bytes. Public
 * float and bool properties encode on set and decode on get, so reading back returns the quantized
 * value rather than what was written. The fake marker separates filled-in input from received
 * input. Equality, hashing, a string form and a float checksum are built from these fields.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInput
{
    /********************************************************************************/
    private const float kMaxLookRange = 3276.7f;
    /// <summary>
    /// Look values are clamped to ±kMaxLookRange and stored as hundredths.
    /// </summary>
    private const float kMultiplier = 100;

    private byte spellCast;
    private byte spellLevel;

    /// <summary>
    /// Marks input that was filled in rather than received; the copy constructor carries it over.
    /// </summary>
    public bool fake;

    /// <summary>
    /// 127 decodes to 0, so a new input starts with centred axes.
    /// </summary>
    private byte vAxisByte = 127;
    private byte hAxisByte = 127;
    private short vAxisLookCompressed;
    private short hAxisLookCompressed;
    private byte flags;
    
    /********************************************************************************/
    public PlayerInput() { }

    /// <summary>
    /// Copies every packed field, spell and fake included, so the copy can change without touching
    /// the source.
    /// </summary>
    public PlayerInput(PlayerInput otherInput)
    {
        vAxisByte = otherInput.vAxisByte;
        hAxisByte = otherInput.hAxisByte;
        vAxisLookCompressed = otherInput.vAxisLookCompressed;
        hAxisLookCompressed = otherInput.hAxisLookCompressed;
        spellCast = otherInput.spellCast;
        spellLevel = otherInput.spellLevel;
        flags = otherInput.flags;
        fake = otherInput.fake;
    }

    /********************************************************************************/
    public PlayerInput(float _vAxis, float _hAxis, float _vAxisLook, float _hAxisLook, bool _jump, bool _shoot, bool _reload, byte _spellCast = 0, byte _spellLevel = 0)
    {
        // Goes through the properties so each value is packed exactly as a later set would pack
        // it; fake stays false.
        vAxis = _vAxis;
        hAxis = _hAxis;
        vAxisLook = _vAxisLook;
        hAxisLook = _hAxisLook;
        jump = _jump;
        shoot = _shoot;
        reload = _reload;
        spellCast = _spellCast;
        spellLevel = _spellLevel;
    }

    /********************************************************************************/
    [Flags]
    enum BitFlags
    {
        /// <summary>
        /// Bit positions inside the flags byte.
        /// </summary>
        Jump = 1 << 0,
        Shoot = 1 << 1,
        Reload = 1 << 2
    }
    /********************************************************************************/
    public float vAxis
    {
        get
        {
            return ByteToUnitFloat(vAxisByte);
        }
        set
        {
            vAxisByte = UnitFloatToByte(value);
        }
    }
    /********************************************************************************/
    public float hAxis
    {
        get
        {
            return ByteToUnitFloat(hAxisByte);
        }
        set
        {
            hAxisByte = UnitFloatToByte(value);
        }
    }
    /********************************************************************************/
    public float vAxisLook
    {
        get
        {
            return DecompressLookValue(vAxisLookCompressed);
        }
        set
        {
            vAxisLookCompressed = CompressLookValue(value);
        }
    }
    /********************************************************************************/
    public float hAxisLook
    {
        get
        {
            return DecompressLookValue(hAxisLookCompressed);
        }
        set
        {
            hAxisLookCompressed = CompressLookValue(value);
        }
    }

    /********************************************************************************/
    public bool jump
    {
        get { return GetFlag(BitFlags.Jump); }
        set { SetFlag(BitFlags.Jump, value); }
    }

    /********************************************************************************/
    public bool shoot
    {
        get { return GetFlag(BitFlags.Shoot); }
        set { SetFlag(BitFlags.Shoot, value); }
    }

    /********************************************************************************/
    public bool reload
    {
        get { return GetFlag(BitFlags.Reload); }
        set { SetFlag(BitFlags.Reload, value); }
    }

    /********************************************************************************/
    public SpellType spell
    {
        get { return (SpellType)spellCast; }
        set { spellCast = (byte)value; }
    }

    /********************************************************************************/
    public int spellCurrentLevel
    {
        get { return spellLevel; }
        set { spellLevel = (byte)value; }
    }

    /********************************************************************************/
    public override bool Equals(object obj)
    {
        // Compares packed fields, so inputs that quantize to the same bytes are equal even if
        // written from different floats.
        PlayerInput i = obj as PlayerInput;
        if (i == null)
            return false;
        return (vAxisByte == i.vAxisByte
                && hAxisByte == i.hAxisByte
                && vAxisLookCompressed == i.vAxisLookCompressed
                && hAxisLookCompressed == i.hAxisLookCompressed
                && flags == i.flags
                && fake == i.fake);
    }

    /********************************************************************************/
    public override int GetHashCode()
    {
        return 47 * vAxis.GetHashCode()
            + 97 * hAxisByte.GetHashCode()
            + 117 * vAxisLookCompressed.GetHashCode()
            + 217 * hAxisLookCompressed.GetHashCode()
            + 317 * flags.GetHashCode()
            + 497 * fake.GetHashCode();
    }

    /********************************************************************************/
    public override string ToString()
    {
        // Axes show one decimal, look values three, and the spell as its raw byte.
        return string.Format(
            "vA = {0:F1}, hA = {1:F1}; vL = {2:F3}, hL = {3:F3}, jmp = {4}, sht = {5}, spell = {6}",
            vAxis, hAxis, vAxisLook, hAxisLook, jump, shoot, spellCast);
    }

    /********************************************************************************/
    byte UnitFloatToByte(float input)
    {
        // Offset value to be in range of (0, 2)
        float positiveValue = (input + 1.0f) / 2.0f;
        // Scale to output range (0, 254)
        positiveValue *= 254;
        // Downcast to byte type
        byte output = (byte)positiveValue;
        // Example: 0.5 gives 1.5 / 2 × 254 = 190.5, truncated to 190; -1 maps to 0, 0 to 127 and 1
        // to 254.
        return output;
    }

    /********************************************************************************/
    float ByteToUnitFloat(byte input)
    {
        // Scale value to (0, 1)
        float scale = input / 254f;
        // Map to output range (-1, 1)
        scale = (scale * 2) - 1;
        // Example: 190 gives 190 / 254 × 2 − 1 ≈ 0.496, so a round trip loses up to one step of
        // about 0.008.
        return scale;
    }

    /********************************************************************************/
    short CompressLookValue(float input)
    {
        // Clamped, then scaled by 100 and rounded: 1.234 becomes 123.4, then 123.
        float result = Mathf.Clamp(input, -kMaxLookRange, kMaxLookRange);
        result = Mathf.RoundToInt(result * kMultiplier);
        return (short)result;
    }

    /********************************************************************************/
    float DecompressLookValue(short input)
    {
        // Divides by 100, so 123 decodes to 1.23.
        float result = input / kMultiplier;
        return result;
    }

    /********************************************************************************/
    bool GetFlag(BitFlags flag) { return ((flags & (byte)flag) != 0); ; }
    /// <summary>
    /// Setting ORs the bit in; clearing ANDs with its complement, e.g. flags 011 cleared of Shoot
    /// (010) gives 001.
    /// </summary>
    void SetFlag(BitFlags flag, bool value)
    {
        if (value)
        {
            flags |= (byte)flag;
        }
        else
        {
            byte mask = (byte)~flag;
            flags &= mask;
        }
    }

    /********************************************************************************/
    public float GetInputChecksum()
    {
        // Float checksum over the decoded values; spell fields are packed into one term.
        float hash = vAxis * 23
            + hAxis * 100
            + vAxisLook * 7
            + hAxisLook * 61
            + flags * 33;

        // The level is a byte, so type × 256 plus level never overlaps: type 2, level 3 adds 515.
        hash += (float)spellCast * 256 + (float)spellLevel;

        return hash;
    }
}
