using System;
using System.Collections.Generic;
using UnityEngine;

public class MinigamePanel : GenericPanel<MinigamePanel>
{
    public Button btnHelp { get; set; }

    public Button btnSkip { get; set; }

    public static float skipCooldown { get; set; }
}
