/*
 * Serializable fixed store of ten float attributes, indexed by int or by CharacterAttribute. Both
 * indexers check the index against 10 and log an error instead of throwing. An out-of-range read
 * returns 0, and an out-of-range write is dropped. Writes clamp negative values to zero, so every
 * stored value is zero or more.
 */
using UnityEngine;

[System.Serializable]
public class CharacterAttributes
{
    [SerializeField]
    private float[] _attributes = new float[10];

    public float this[int Index]
    {
        get
        {
            if (Index < 0 || Index >= 10)
            {
                Debug.LogError("CharacterAttributes::get >>> Index is out of bounds !!! (" + Index + " of " + 10 + ").");
                return 0;
            }
            else
            {
                return _attributes[Index];
            }
        }

        set
        {
            if (Index < 0 || Index >= 10)
            {
                Debug.LogError("CharacterAttributes::get >>> Index is out of bounds !!! (" + Index + " of " + 10 + ").");
                return;
            }
            else
            {
                // A write of -3 is stored as 0.
                if (value < 0)
                    value = 0;

                _attributes[Index] = value;
            }
        }
    }

    public float this[CharacterAttribute name]
    {
        get
        {
            // The enum is used as an array index, so only CharacterAttribute values from 0 to 9
            // reach the array.
            int index = (int)name;
            if (index < 0 || index >= 10)
            {
                Debug.LogError("CharacterAttributes::get >>> Index is out of bounds !!! (" + index + " of " + 10 + ").");
                return 0;
            }
            else
            {
                return _attributes[index];
            }
        }

        set
        {
            int index = (int)name;
            if (index < 0 || index >= 10)
            {
                Debug.LogError("CharacterAttributes::get >>> Index is out of bounds !!! (" + index + " of " + 10 + ").");
                return;
            }
            else
            {
                if (value < 0)
                    value = 0;

                _attributes[index] = value;
            }
        }
    }

    public int size
    {
        get
        {
            return 10;
        }
    }
}
