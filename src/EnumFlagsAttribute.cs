/*
 * Inspector attribute that carries a buttons-per-row count; the parameterless constructor sets it
 * to -1.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public int numBtnsPerRow;

    public EnumFlagsAttribute()
    {
        numBtnsPerRow = -1;
    }
    public EnumFlagsAttribute(int numBtnsPerRow)
    {
        this.numBtnsPerRow = numBtnsPerRow;
    }
}
