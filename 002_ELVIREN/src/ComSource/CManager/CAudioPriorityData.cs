using System;
using UnityEngine;

/// Defines info of an event (i.e. sound, particle, etc.)
[Serializable]
public class CAudioPriorityData
{
    [SerializeField]
    private string szPriorityGroup = "";

    [SerializeField]
    private int iPriorityId = 0;

    /// Names a priotity group, i.e. "player", "effects", "environment", ...
    /// When other objects with same PriorityGroup and a higher PriorityId are triggert 
    /// the priority are lower if one is triggert.
    /// Objects wihtout AudioPriorityData can always be hearde
    public string PriorityGroup
    {
        get { return szPriorityGroup; }
        set
        {
            // Null and empty both store an empty string, so PriorityGroup never returns null.
            if (string.IsNullOrEmpty(value))
            {
                szPriorityGroup = "";
                return;
            }
            szPriorityGroup = value;
        }
    }

    /// The higher the number the lower the priority, lowest is 0
    public int PriorityId
    {
        // No clamping is applied here, so negative values are stored as given.
        get { return iPriorityId; }
        set { iPriorityId = value; }
    }
}
