using System;
using System.Collections.Generic;
using UnityEngine;

public class CompositeTask : Task
{
    public Action<Task> onComplete;
}
