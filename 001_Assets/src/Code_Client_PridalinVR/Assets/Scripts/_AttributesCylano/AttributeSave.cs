/*
 * Marks a class as saveable with an ESaveOption. The constructor rejects INVALID: it logs an error
 * and stores DEFAULT instead, so it never stores INVALID.
 */
using UnityEngine;
using System;

namespace Game.Save
{
    /* Main attribute to mark classes as saveable */
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class AttributeSave : Attribute
    {
        public ESaveOption options;

        public AttributeSave(ESaveOption _options)
        {
            if (_options == ESaveOption.INVALID)
            {
                Debug.LogError("SaveOption INVALID not allowed for Attribute. Overwriting to DEFAULT");
                options = ESaveOption.DEFAULT;
                return;
            }

            options = _options;
        }
    }
}
