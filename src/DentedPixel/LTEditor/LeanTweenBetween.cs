/*
 * Declares LeanTweenBetween: FromTo is zero, which is also the default, and To is one.
 */
using UnityEngine;

namespace DentedPixel.LTEditor {
    public enum LeanTweenBetween {
        FromTo = 0,
        To = 1
    }
}
