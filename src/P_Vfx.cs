/*
 * Builds a VFX view from a B_Vfx. It copies ID and name, looks up type and phase, and parses the
 * local position and scale strings into Vector3 values.
 */
using System.Globalization;
using UnityEngine;

public class P_Vfx : P_Inspector {
    public string id = string.Empty;
    public string name = string.Empty;
    public B_VfxType type;
    public B_VfxPhase phase;
    public Vector3 localPos = Vector3.zero;
    public Vector3 localScale = Vector3.zero;

    public P_Vfx (B_Vfx vfx) {
        id = vfx.ID;
        name = vfx.Name;
        type = X_Client.Instance.DatabaseManager.vfxTypes.GetByID(vfx.Type);
        phase = X_Client.Instance.DatabaseManager.vfxPhases.GetByID(vfx.Phase);
        localPos = toVector3(vfx.LocalPosition);
        localScale = toVector3(vfx.LocalScale);
    }

    /// <summary>
    /// Expects "x,y,z" parsed with invariant culture, so "0,1.5,2" gives (0, 1.5, 2) in any locale.
    /// Fewer than three parts give Vector3.zero, extra parts are ignored, and a non-numeric part
    /// throws.
    /// </summary>
    private Vector3 toVector3 (string str) {
        var arr = str.Split (',');
        int l = arr.Length;
        if (l >= 3)
            return new Vector3 (float.Parse (arr [0], CultureInfo.InvariantCulture), float.Parse (arr [1], CultureInfo.InvariantCulture), float.Parse (arr [2], CultureInfo.InvariantCulture));
        else
            return Vector3.zero;
    }
}
