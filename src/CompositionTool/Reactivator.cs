using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    public class Reactivator : MonoBehaviour
    {

    }
}
