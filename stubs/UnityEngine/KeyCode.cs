// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A,
        D,
        E,
        I,
        P,
        Q,
        R,
        S,
        W,
        X,
        Z,
        Space,
        Return,
        Escape,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        Alpha6,
        Alpha7,
        Alpha8,
        Alpha9,
        F1,
        F2,
        F3,
        F5,
        F8,
        F11,
        LeftShift,
        RightShift,
        Mouse0,
        Mouse1,
    }
}
