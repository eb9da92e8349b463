/*
 * Value type naming an engine block by id and data byte, plus how that data is read; copies are
 * independent. ToString shows id:data and appends the interpretation only when it is not
 * SubtypeValue.
 */
using System;
using UnityEngine;

[Serializable]
public struct SimpleBlockData
{
    public int id;
    public byte data;
    public DataInterpretation interpretation;

    public SimpleBlockData(int id, byte data, DataInterpretation interpretation = DataInterpretation.SubtypeValue)
    {
        this.id = id;
        this.data = data;
        this.interpretation = interpretation;
    }

    public override string ToString()
    {
        if (DataInterpretation.SubtypeValue == interpretation) {
            return string.Format("[SimpleBlockData {0}:{1}]", id, data);
        } else {
            return string.Format("[SimpleBlockData {0}:{1} ({2})]", id, data, interpretation);
        }
    }
}
