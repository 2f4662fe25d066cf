/*
 * Runs a three-step puzzle in which figures are dragged into cells so that every pair of linked
 * figures sits in linked cells. GenerateObjects builds a fixed pool of cells, figures and web
 * springs once. For each step, InitObjects loads that step's graph, cell positions and start
 * positions into the pool, and ResetObjects clears them again. Once the spiderweb item is applied,
 * StartGame adds drag handlers; each drop snaps the figure, recolours its webs and runs
 * CheckWinPos. A win plays the step's resolve and lock animations, then loads the next step or
 * completes the scene, and the reached step is kept in GameState across reloads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Scene_04_mg_spiderweb_wh : MinigameScene
{
    /// <summary>
    /// Size of the cell and figure pools; it equals the node count of the largest graph in
    /// LinksInit, which has 15 entries.
    /// </summary>
    private const int OBJ_COUNT = 15;
    /// <summary>
    /// Size of the web pool; it equals the undirected edge count of the largest graph, whose
    /// degrees sum to 38, giving 19 edges.
    /// </summary>
    private const int WEB_COUNT = 19;
    
    [SerializeField] private ActiveZone m_zoneApplySpiderweb;
    
    [SerializeField] private Sprite m_layerDefaultSpider;
    [SerializeField] private Sprite m_layerDefaultSpiderweb;
    [SerializeField] private CompositionElement m_layerSpyderweb;
    
    [SerializeField] private CompositionSequence m_animationDoorOpen;
    [SerializeField] private List<CompositionSequence> m_animationLockIdle;
    [SerializeField] private List<CompositionSequence> m_animationLockOpen;
    [SerializeField] private List<CompositionSequence> m_animationResolve;
    [SerializeField] private List<CompositionSequence> m_animationSign;
    
    [SerializeField] private GameObject m_containerSpider;
    [SerializeField] private GameObject m_containerSpiderweb;
    [SerializeField] private GameObject m_containerZone;
    
    [SerializeField] private List<CompositionSequence> m_animSpiderButterfly;
    [SerializeField] private List<CompositionSequence> m_animSpiderCrown;
    [SerializeField] private List<CompositionSequence> m_animSpiderStar;
    
    [SerializeField] private List<Vector2> m_startPosButterfly;
    [SerializeField] private List<Vector2> m_startPosCrown;
    [SerializeField] private List<Vector2> m_startPosStar;
    
    /// <summary>
    /// One adjacency map per step: each key is a cell and figure index, and its value lists the
    /// indices it must be linked to.
    /// </summary>
    private List<Dictionary<int, List<int>>> m_links;
    /// <summary>
    /// Indexed by currentStep like m_links; StartInit fills them in crown, star, butterfly order,
    /// which is therefore the step order.
    /// </summary>
    private List<List<CompositionSequence>> m_animSpider;
    private List<List<Vector2>> m_startPos;

    /// <summary>
    /// Only the first m_currentCount cells and figures take part in a step; the rest stay parked
    /// with empty links.
    /// </summary>
    private List<SItem> m_items = new List<SItem>();
    private List<SCell> m_cells = new List<SCell>();
    private List<Spring> m_webs = new List<Spring>();
    
    /// <summary>
    /// Figure being dragged: set on mouse down, cleared on release, and read by CheckTargetPos.
    /// </summary>
    private SItem m_targetItem;
    /// <summary>
    /// Positions of the previous step's cells, used as fly-in origins for the next step's figures.
    /// </summary>
    private List<Vector2> m_movingPos = new List<Vector2>();
    private float MOVING_TIME = 1f;
    /// <summary>
    /// Set only by IfWin, so figures fly in only after a step is solved in this session; after a
    /// reload they appear directly.
    /// </summary>
    private bool m_canMoving;
    /// <summary>
    /// Centre and radius of the circle that CheckMoveOut clamps dragged figures to.
    /// </summary>
    private Vector2 CENTRAL_POS = new Vector2(746, 511);
    /// <summary>
    /// Number of cells and figures in the current step, taken from the step's animation list.
    /// </summary>
    private int m_currentCount;
    private float RADIUS = 400f;
    /// <summary>
    /// Parking position for pooled objects that the current step does not use.
    /// </summary>
    private Vector3 DEFAULT_POS = new Vector3(2100, 600, 0);
    
    [SerializeField] private Color m_wrongPosColor = Color.red;
    
    /// <summary>
    /// Set when the last step is won; OnSkip then does nothing.
    /// </summary>
    private bool finished;

    private   int? m_currentStep;

    /// <summary>
    /// Stored in GameState as a float and cast back; the getter reads it once and caches it, and
    /// the setter writes to both.
    /// </summary>
    private int currentStep
    {
        get
        {
            if (!m_currentStep.HasValue)
                m_currentStep = (int)(float)GameState.Get("04_mg_spiderweb_wh_current_step", 0f);
            return m_currentStep.Value;
        }
        set
        {
            GameState.Set("04_mg_spiderweb_wh_current_step", (float)value);
            m_currentStep = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
        
        m_returnLocationID = "04_first_floor_wh";
        
        ShowTipOnClick(m_zoneApplySpiderweb, new string[] { "04_no_spiderweb" });
        
        // The web layer stays hidden until the spiderweb task in Start fires.
        m_layerSpyderweb.Hide();
        
        m_animationDoorOpen.Stop();
        
        // AnimInit reads currentStep from GameState, so the lock and resolve animations reflect
        // steps already solved.
        AnimInit();               
    }
    
    public override void Start()
    {
        base.Start();
        
        m_returnPortal.Hide();
        
        // Dragging stays off until the spiderweb task fires.
        readyToPlay = false;

        MinigamePanel.Hide();
        InventoryPanel.Show();
        
        // Lays out the current step's objects now; drag handlers are only added later by
        // StartGame.
        StartInit();

        //		quests
        {
            AddApplyToolTask("06_spiderweb",
            m_zoneApplySpiderweb, delegate (Task task)
            {
                m_zoneApplySpiderweb.Hide();
                readyToPlay = true;
                InventoryPanel.Hide();
                MinigamePanel.Show();
                // A task that is already complete means the spiderweb was applied earlier, so the
                // door animation is skipped and play starts at once.
                if (!task.complete)
                {
                    GameState.Set("04_spiderweb_applied", true);
                    PlaySound("04_mg/04_mg_apply_spiderweb", false);
                    m_layerSpyderweb.Show();
                    m_animationDoorOpen.Play();
                    // StartGame waits for the door animation, so figures cannot be grabbed while
                    // it plays.
                    m_animationDoorOpen.onFinish = delegate (CompositionSequence a)
                    {
                        m_animationDoorOpen.Hide();
                        StartGame();
                    };
                }
                else
                {
                    m_animationDoorOpen.Hide();
                    StartGame();
                }

            }, Cursor.Type.Apply, false);

        }
    }
    
    public override void OnSkip ()
    {
        // After the final win, the completion flow is already running.
        if(finished == true)
            return;
        GameState.Set(name + "_complete", true);
        
        m_animationSign[currentStep].Hide();
        m_animationResolve[currentStep].onFinish = null;
        m_animationResolve[currentStep].StopAndHide();
        // Destroying the three containers removes every pooled cell, figure and web, so no further
        // drag can reach them.
        Destroy(m_containerSpider.gameObject);
        Destroy(m_containerSpiderweb.gameObject);
        Destroy(m_containerZone.gameObject);
        // Opens every lock from the current step on by jumping to two seconds before its end;
        // hidden locks and locks already past that point are left alone.
        for (int step = currentStep; step < m_animationLockOpen.Count; step++)
        {
            // Copies the loop variable so that each onFinish delegate swaps its own lock rather
            // than the last index.
            int i = step;
            float time = m_animationLockOpen[i].duration - 2;
            if (m_animationLockOpen[i].visible == true)
            {
                if (m_animationLockOpen[i].paused == true || m_animationLockOpen[i].currentTime < time)
                {
                    PlaySound("04_mg/04_mg_lock_open", false);
                    m_animationLockOpen[i].PlayFrom(time);
                    m_animationLockOpen[i].onFinish = delegate(CompositionSequence a) 
                    {
                        m_animationLockOpen[i].Hide();
                        m_animationLockIdle[i].ShowAndPlay();
                    }; 
                }
            }
        }    
        // Gives the jumped lock animations their last two seconds before leaving the scene.
        AddTimer(2f, delegate(Timer t)
        {
            base.OnSkip();
        });
    }                               
                            
    private void LinksInit()
    {
        // Each map must be symmetric and its lists ascending; the web loop in InitNeededObjects
        // relies on this. Step 0 is a single 7-cycle, 0-1-6-2-5-3-4-0.
        m_links = new List<Dictionary<int, List<int>>>()
        { 
            new Dictionary<int, List<int>>()
            {
                { 0, new List<int>(){ 1, 4 } }, 
                { 1, new List<int>(){ 0, 6 } },
                { 2, new List<int>(){ 5, 6 } },
                { 3, new List<int>(){ 4, 5 } }, 
                { 4, new List<int>(){ 0, 3 } },
                { 5, new List<int>(){ 2, 3 } },
                { 6, new List<int>(){ 1, 2 } }  
            },
            new Dictionary<int, List<int>>()
            {
                { 0, new List<int>(){ 1, 6 } },
                { 1, new List<int>(){ 0, 2 } },
                { 2, new List<int>(){ 1, 3 } },
                { 3, new List<int>(){ 2, 4, 9 } },
                { 4, new List<int>(){ 3, 5, 8, 9 } },
                { 5, new List<int>(){ 4, 6, 7, 8 } },
                { 6, new List<int>(){ 0, 5, 7 } },
                { 7, new List<int>(){ 5, 6  } },
                { 8, new List<int>(){ 4, 5 } },
                { 9, new List<int>(){ 3, 4 } }
            },
            new Dictionary<int, List<int>>()
            {
                { 0, new List<int>(){ 4, 8 } },
                { 1, new List<int>(){ 2, 5, 14 } },
                { 2, new List<int>(){ 1, 4, 7 } },
                { 3, new List<int>(){ 4, 6, 8 } },
                { 4, new List<int>(){ 0, 2, 3, 5 } },
                { 5, new List<int>(){ 1, 4 } },
                { 6, new List<int>(){ 3, 9, 10 } },
                { 7, new List<int>(){ 2, 11, 14 } },
                { 8, new List<int>(){ 0, 3, 9 } },
                { 9, new List<int>(){ 6, 8 } },
                { 10, new List<int>(){ 6, 11, 13 } },
                { 11, new List<int>(){ 7, 10, 12 } },
                { 12, new List<int>(){ 11 } },
                { 13, new List<int>(){ 10 } }, 
                { 14, new List<int>(){ 1, 7 } }
            }
        };
    }
    
    private void StartInit()
    {
        m_animSpider = new List<List<CompositionSequence>>(){ m_animSpiderCrown, m_animSpiderStar, m_animSpiderButterfly };
        m_startPos = new List<List<Vector2>>(){ m_startPosCrown, m_startPosStar, m_startPosButterfly };
        
        LinksInit();
        // GenerateObjects must run before InitObjects, which fills the pool it creates.
        GenerateObjects();
        InitObjects();
    }

    private void StartGame()
    {
        AddMovingLogic();
    }
    
    private void AddMovingLogic()
    {
        foreach(SItem item in m_items)
        {
            item.selfSprite.cursor = Cursor.Type.HandAnimated;
            item.selfSprite.onMouseDown = delegate(MouseResponder m)
            {
                PlaySound("04_mg/04_mg_take_spider", false);
                m_targetItem = m.gameObject.GetComponent<SItem>();
                if(m_targetItem.occupiedCell != null)
                {
                    m_targetItem.occupiedCell.currentItem = null;
                    m_targetItem.occupiedCell = null;
                    m_targetItem.selfSprite.z -= 20;
                }
                
                // With occupiedCell now null, every web of this figure shows the wrong colour
                // while it is held.
                CheckWebs(m_targetItem);
               
                m_targetItem.selfSprite.PlayAnimation(ChangeType.StartToEndCycled);
                // Offsets z for the duration of the drag; the release handler adds the 100 back.
                m_targetItem.selfSprite.z -= 100;
                // The first callback runs on each mouse move and the second on release.
                App.TrackMouse(delegate(Vector2 mousePos)
                {
                    m_targetItem.selfSprite.pos = CheckMoveOut(mousePos);
                },
                
                delegate(Vector2 mousePos)
                {
                    PlaySound("04_mg/04_mg_set_spider", false);
                    // Snaps to a free cell if the figure is over one; otherwise it stays where it
                    // was dropped, inside the circle.
                    m_targetItem.selfSprite.pos = CheckTargetPos(CheckMoveOut(mousePos));
                    m_targetItem.selfSprite.StopAnimation();
                    m_targetItem.selfSprite.z += 100;
                    
                    // Webs are Spring objects shared with neighbours, and cell links are
                    // symmetric, so recolouring from this figure's side keeps both ends correct.
                    CheckWebs(m_targetItem);
                    m_targetItem = null;
                    
                    if(CheckWinPos() == true)
                        IfWin();
                });            
                
            }; 
        }
    }
    
    private Vector2 CheckMoveOut(Vector2 pos)
    {
        // Example: (1246, 511) lies 500 from the centre and is pulled back to (1146, 511) on the
        // 400 circle.
        if(Vector2.Distance(pos, CENTRAL_POS) > RADIUS)
            return Vector2.ClampMagnitude(pos - CENTRAL_POS, RADIUS) + CENTRAL_POS;
        return pos;
    }    
    
    private Vector2 CheckTargetPos(Vector2 pos)
    {
        // Tests the dragged sprite's current position against each empty cell's collider bounds,
        // with the edges excluded; the first match takes the cell's centre, and otherwise pos
        // comes back unchanged.
        for(int i = 0; i < m_cells.Count; i++)
        {
            if(m_cells[i].currentItem == null)
            {
                if(m_targetItem.selfSprite.pos.x > m_cells[i].selfZone.collider.bounds.min.x)
                {
                    if(m_targetItem.selfSprite.pos.x < m_cells[i].selfZone.collider.bounds.max.x)
                    {
                        if(m_targetItem.selfSprite.pos.y > m_cells[i].selfZone.collider.bounds.min.y)
                        {
                            if(m_targetItem.selfSprite.pos.y < m_cells[i].selfZone.collider.bounds.max.y)
                            {
                                m_targetItem.occupiedCell = m_cells[i];
                                // Offsets the placed figure's z by 20; mouse down subtracts it
                                // again when the figure is lifted.
                                m_targetItem.selfSprite.z += 20f;
                                m_cells[i].currentItem = m_targetItem;
                                pos = m_cells[i].selfZone.pos;
                                break;
                            }
                        }
                    }
                }
            }
        }
        return pos; 
    }
    
    private bool CheckWinPos()
    {
        // A cell passes if it holds a figure, that figure has as many links as the cell, and each
        // neighbouring cell holds one of the figure's linked figures. Any link-preserving
        // arrangement therefore wins, for example a rotation of all figures along step 0's cycle.
        for(int i = 0; i < m_currentCount; i++)
        {   
            if(m_cells[i].currentItem == null)
                return false;
            
            if(m_cells[i].closeinCells.Count != m_cells[i].currentItem.closeinItems.Count)
                return false;
            
            List<SCell> neededCells = m_cells[i].closeinCells;
            
            for(int j = 0; j < neededCells.Count; j++)
            {
                if(neededCells[j].currentItem == null)
                {
                    return false;
                }
                if(!m_cells[i].currentItem.closeinItems.Contains(neededCells[j].currentItem))
                {
                    return false;
                }
            }
        }
        return true;
    }
    
    private void CheckWebs(SItem item)
    {
        SCell occupiedCell = item.occupiedCell;

        if(occupiedCell != null)
        {        
            // closeinItems and closeinWebs are filled in the same link order, so index i in both
            // lists refers to the same neighbour. While the figure moves in, the webs are not
            // attached yet and there is nothing to colour.
            List<SItem> neededItems = item.closeinItems;
            List<Spring> neededWebs = item.closeinWebs;
            
            for(int i = 0; i < neededWebs.Count; i++)
            { 
                
                // A neighbour that is not placed has a null cell, which Contains does not find, so
                // its web is marked wrong.
                if(occupiedCell.closeinCells.Contains(neededItems[i].occupiedCell))
                {  
                    neededWebs[i].selfSprite.color = Color.white;
                }
                else
                {
                    neededWebs[i].selfSprite.color = m_wrongPosColor;
                }
            }
        }
        else
        {
            // A lifted or unplaced figure shows all its webs in the wrong colour.
            foreach(Spring web in item.closeinWebs)
                web.selfSprite.color = m_wrongPosColor;
        }
    }
    
    private void IfWin()
    {
        // Copies the step so the delegates below keep the solved step even after currentStep is
        // incremented.
        int step = currentStep;
        Action onFinish = null;

        // Every step except the last chains into the next one when its resolve animation ends.
        if (step < m_animationResolve.Count - 1)
            onFinish = () =>
            {
                m_animationResolve[step + 1].Show();
                m_animationSign[step + 1].Hide();
                // The next step's figures fly in from where this step's cells were.
                SetMovingPos(m_animSpider[step]);
                // Must advance before InitObjects, which loads the graph and positions by
                // currentStep; the setter also saves it to GameState.
                currentStep ++;
                m_canMoving = true;
                InitObjects();
            };
        else
        {
            onFinish = () =>
            {
                OnComplete();
            };
            finished = true;
            // Completion is saved at once, before the resolve animation ends.
            GameState.Set(name + "_complete", true);
        }

        // Clears the solved layout immediately; the next layout only appears once the resolve
        // animation finishes.
        ResetObjects();
        PlaySound("04_mg/04_mg_resolve", false);
        m_animationSign[step].Show();
        m_animationResolve[step].Play();
        m_animationResolve[step].onFinish = delegate(CompositionSequence a)
        {
            m_animationResolve[step].Hide();
            if (onFinish != null)
                onFinish();
        };
        // Plays the lock sound two seconds before the lock animation ends, the same point OnSkip
        // jumps to.
        AddTimer(m_animationLockOpen[step].duration - 2, delegate (Timer t){
            PlaySound("04_mg/04_mg_lock_open", false);
        });
        m_animationLockOpen[step].Play();
        m_animationLockOpen[step].onFinish = delegate(CompositionSequence a) 
        {
            m_animationLockOpen[step].Hide();
            m_animationLockIdle[step].ShowAndPlay();
        }; 
    }

    private void AnimInit()
    {        
        foreach(CompositionSequence anim in m_animationLockIdle)
            anim.StopAndHide();
        foreach(CompositionSequence anim in m_animationLockOpen)
            anim.Stop();
        
        // Steps below currentStep are already solved, so their locks show the idle loop instead of
        // opening.
        for(int i = 0; i<  currentStep; i++)
        {
            m_animationLockOpen[i].Hide();
            m_animationLockIdle[i].ShowAndPlay();
        }
        
        foreach(CompositionSequence anim in m_animationResolve)
            anim.StopAndHide();
        
        // Once all steps are done, currentStep equals the count and no resolve animation is shown.
        if( currentStep < m_animationResolve.Count)
        {
            m_animationResolve[currentStep].Show();
            m_animationSign[currentStep].Hide();
        }
    }
    
    void GenerateObjects()
    {
        for(int i = 0; i < OBJ_COUNT; i++)
        {
            GameObject zoneObj = new GameObject("zone_" + i);
            zoneObj.transform.parent = m_containerZone.transform;
            ActiveZone zone = zoneObj.AddComponent<ActiveZone>();
            // CheckTargetPos finds cells through these 100 by 100 collider bounds.
            zoneObj.AddComponent<BoxCollider>().size = new Vector3(100, 100);
            SCell cell = zoneObj.AddComponent<SCell>();
            m_cells.Add(cell);
            
            // Figures and webs are clones of the serialized defaults, parented under containers so
            // that OnSkip can destroy them together.
            Sprite itemSprite = m_layerDefaultSpider.Clone();
            itemSprite.name = "item_" + i;
            itemSprite.transform.parent = m_containerSpider.transform;
            SItem item = itemSprite.gameObject.AddComponent<SItem>();
            m_items.Add(item);
            
            if (camera != null)
            { 
                zone.gameObject.layer = OBJ_COUNT;
                itemSprite.gameObject.layer = OBJ_COUNT;
            }
        }
        
        for(int i = 0; i < WEB_COUNT; i++)
        {
            Sprite webSprite = m_layerDefaultSpiderweb.Clone();
            webSprite.name = "web_" + i;
            webSprite.transform.parent = m_containerSpiderweb.transform;
            Spring web = webSprite.gameObject.AddComponent<Spring>();
            m_webs.Add(web);
            
            if (camera != null)
            { 
                webSprite.gameObject.layer = OBJ_COUNT;
            }

        }
        
        // Parks the new pool at DEFAULT_POS with empty links until InitObjects loads a step.
        ResetObjects();
    } 
    
    private void ResetObjects()
    {
        for(int i = 0; i < OBJ_COUNT; i++)
        {
            m_cells[i].transform.localPosition = DEFAULT_POS;
            m_cells[i].closeinCells.Clear();
            m_cells[i].currentItem = null;
            
            m_items[i].transform.localPosition = DEFAULT_POS;
            m_items[i].closeinItems.Clear();
            m_items[i].closeinWebs.Clear();
            m_items[i].occupiedCell = null;
        }
        
        for(int i = 0; i < WEB_COUNT; i++)
        {
            
            m_webs[i].transform.localPosition = DEFAULT_POS;
            // Detaches the web from its two figures and turns off stretching.
            m_webs[i].ResetEdges();
            m_webs[i].isStretchable = false;
            m_webs[i].transform.localScale = Vector3.one;
        }
    }
    
    private void InitObjects()
    {
        // At step 0 figures never fly in, because there is no previous step to fly from.
        InitNeededObjects(m_animSpider[currentStep], m_links[currentStep], m_startPos[currentStep], currentStep == 0 ? false : m_canMoving);
    }
    
    private void InitNeededObjects(List<CompositionSequence> animPrototype, Dictionary<int, List<int>> links, List<Vector2> startPos, bool withMoving)
    {
        // The step's size comes from its animation list, so links and startPos need an entry for
        // every index below it.
        m_currentCount = animPrototype.Count;
        int prePosIndex = 0;
        
        for(int i = 0; i < m_currentCount; i++)
        {
            // Cells take the world positions of the step's animation elements, flattened to z 0.
            Vector3 destination = animPrototype[i].transform.position;
            destination.z = 0;
            m_cells[i].transform.localPosition = destination;
            
            SetStartPos(m_items[i], startPos[i], prePosIndex, withMoving);
            if(withMoving)
            {
                // Fly-in origins are reused in a cycle: with 7 origins and 10 figures, figures 7
                // to 9 start from origins 0 to 2.
                if(prePosIndex == m_movingPos.Count - 1)
                    prePosIndex = 0;
                else prePosIndex++; 
            }

            // The cell and figure adjacency lists mirror each other, in the order given by links.
            foreach(int index in links[i])
            {
                m_cells[i].closeinCells.Add(m_cells[index]);
                m_items[i].closeinItems.Add(m_items[index]);
            }
        }

        if (withMoving)
            PlaySound("04_mg/04_mg_figure_start", false);
        
        // Webs attach only after the fly-in time so that they do not trail the flight; without
        // movement the delay is zero.
        AddTimer((withMoving == true) ? MOVING_TIME : 0, delegate(Timer t)
        {
            List<KeyValuePair<int, int>> linkedPairs = new List<KeyValuePair<int, int>>();
            int webIndex = 0;
            for(int i = 0; i < m_currentCount; i++)
            {
                for(int j = 0; j < links[i].Count; j++)
                {
                    int pairIndex = links[i][j];
                    // Recording both orientations of each pair gives every undirected link exactly
                    // one web. Because the link lists are symmetric and ascending, each figure
                    // receives its webs in the same order as its closeinItems; step 2 uses all 19
                    // webs.
                    if(!linkedPairs.Contains(new KeyValuePair<int, int> (i, pairIndex)))
                    {
                        linkedPairs.Add(new KeyValuePair<int, int> (i, pairIndex));
                        linkedPairs.Add(new KeyValuePair<int, int> (pairIndex, i));
                        m_webs[webIndex].SetEdges(m_items[i].gameObject, m_items[pairIndex].gameObject);
                        m_webs[webIndex].isStretchable = true;
                        m_items[i].closeinWebs.Add(m_webs[webIndex]);
                        m_items[pairIndex].closeinWebs.Add(m_webs[webIndex]);
                        webIndex++;
                    }
                }
            }
            // No figure is placed yet, so this marks every attached web as wrong.
            foreach(SItem item in m_items)
                CheckWebs(item);
        });
    }
    
    private void SetStartPos(SItem item, Vector2 startPos, int movingPosIndex, bool withMoving)
    {
        if(withMoving == false)
        {
            item.transform.localPosition = startPos;
        }
        else
        {
            // Vector2.Angle is unsigned, from 0 to 180, so the x comparison picks the side and
            // points the figure's up axis along its path. Example: an origin directly to the right
            // gives 90, then 180 - 90 = 90, which points left, the direction of travel.
            float angle = Vector2.Angle(m_movingPos[movingPosIndex] - startPos, new Vector2(0, 1));
            angle = 180 + ((m_movingPos[movingPosIndex].x <= startPos.x) ? angle : -angle);
            item.transform.eulerAngles = new Vector3 (0, 0, angle);
            item.transform.localPosition = m_movingPos[movingPosIndex];
            // Keeps the sprite's current z and slides from the origin to the start position over
            // MOVING_TIME, then clears the rotation.
            Actions.LocalMoveTo moving = Actions.LocalMoveTo.Create(MOVING_TIME, new Vector3(startPos.x, startPos.y, item.selfSprite.transform.localPosition.z)); 
            item.selfSprite.RunAction(Actions.Sequence.Create(moving, Actions.CallFunc.Create(delegate ()
            {
                item.transform.eulerAngles = Vector3.zero;
            })));
        }
    }
    
    private void SetMovingPos(List<CompositionSequence> animPrototype)
    {
        // Cleared first, so a null list leaves no origins.
        m_movingPos.Clear();
        if(animPrototype != null)
        {
            foreach(CompositionSequence element in animPrototype)
            {
                m_movingPos.Add(element.transform.position);
            }
        }
    }
}
