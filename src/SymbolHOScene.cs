using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden-object scene whose items are symbols in pieces. Each registered item has a slot of the
/// SymbolHOPanel, in the order of registration: a piece clicked on the page is found and flies to
/// its item's slot; the item is then dragged from the slot onto its target zone. Only an item with
/// all its pieces is used there (onUseFinish(true, index)); one that lacks some goes back to its
/// slot (onUseFinish(false, index)). Found pieces and used items are kept in GameState; the scene is
/// complete when every item is used. A scene saved complete shows its pieces no more and completes
/// again when it is set ready to play, within its Start.
/// </summary>
public class SymbolHOScene : HiddenObjectScene
{
    public const float FLY_TIME = 0.5f;

    class Item
    {
        public string name;
        public int index;
        public List<Sprite> pieces;
        public int found;
        public ActiveZone target;
        public Action<bool, int> onUseFinish;
        public GameContainer holder;
        public MouseResponder slot;
        public Action<MouseResponder> onSlotDown;
    }

    List<Item> m_items = new List<Item>();
    bool m_checkComplete;

    public override void Start()
    {
        base.Start();
        SymbolHOPanel.Show();
    }

    string FoundKey(Item item, int piece)
    {
        return name + "_" + item.name + "_found_" + piece;
    }

    string UsedKey(Item item)
    {
        return name + "_" + item.name + "_used";
    }

    public void RegisterItem(string itemName, List<Sprite> sprites, ActiveZone targetZone, Action<bool, int> onUseFinish)
    {
        Item item = new Item();
        item.name = itemName;
        item.index = m_items.Count;
        item.pieces = sprites;
        item.target = targetZone;
        item.onUseFinish = onUseFinish;
        m_items.Add(item);

        if (GameState.Has(UsedKey(item)) || GameState.Has(name + "_complete"))
        {
            foreach (Sprite sprite in sprites)
            {
                sprite.Hide();
                sprite.ignoreMouse = true;
            }
            return;
        }

        item.slot = SymbolHOPanel.instance.slots[item.index];
        item.holder = new GameObject(itemName).AddComponent<GameContainer>();
        item.holder.transform.parent = item.slot.transform;
        item.holder.transform.localPosition = new Vector3(0f, 0f, -1f);
        item.onSlotDown = responder => DragItem(item);
        item.slot.onMouseDown += item.onSlotDown;

        for (int i = 0; i < sprites.Count; i++)
        {
            Sprite piece = sprites[i];
            if (GameState.Has(FoundKey(item, i)))
            {
                Take(item, piece, 0f);
            }
            else
            {
                int number = i;
                piece.cursor = Cursor.Type.Hand;
                piece.onMouseClick += responder =>
                {
                    if (!piece.ignoreMouse)
                    {
                        GameState.Set(FoundKey(item, number), true);
                        Take(item, piece, FLY_TIME);
                    }
                };
            }
        }
    }

    /// <summary>
    /// The piece leaves the page for its item's slot.
    /// </summary>
    void Take(Item item, Sprite piece, float time)
    {
        item.found++;
        piece.ignoreMouse = true;
        piece.transform.parent = item.holder.transform;
        piece.MoveTo(Vector2.zero, 0f, time);
    }

    void DragItem(Item item)
    {
        if (item.found > 0 && item.holder != null)
        {
            App.DragItem(item.holder, position => UseItem(item, position), null);
        }
    }

    bool UseItem(Item item, Vector2 position)
    {
        Bounds bounds = item.target.collider.bounds;
        if (!item.target.visible || position.x < bounds.min.x || position.x > bounds.max.x || position.y < bounds.min.y || position.y > bounds.max.y)
        {
            return false;
        }

        bool rightUse = item.found == item.pieces.Count;
        if (rightUse)
        {
            GameState.Set(UsedKey(item), true);
            Release(item);
            m_checkComplete = true;
        }
        item.onUseFinish(rightUse, item.index);
        return rightUse;
    }

    void Release(Item item)
    {
        if (item.holder != null)
        {
            item.slot.onMouseDown -= item.onSlotDown;
            Destroy(item.holder.gameObject);
            item.holder = null;
        }
    }

    /// <summary>
    /// The scene sets this once its items are registered: a scene saved complete completes here, so
    /// the rest of its Start finds it complete.
    /// </summary>
    public override bool readyToPlay
    {
        set
        {
            base.readyToPlay = value;
            if (value && GameState.Has(name + "_complete"))
            {
                OnComplete();
            }
        }
    }

    /// <summary>
    /// Completion is checked a frame after an item is used.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (m_checkComplete)
        {
            m_checkComplete = false;
            if (m_items.TrueForAll(item => GameState.Has(UsedKey(item))))
            {
                OnComplete();
            }
        }
    }

    public override void OnComplete()
    {
        base.OnComplete();
        m_items.ForEach(Release);
        SymbolHOPanel.Hide();
    }

    /// <summary>
    /// The panel outlives the scene: the pieces in its slots go, GameState brings them back.
    /// </summary>
    public override void OnLeave()
    {
        m_items.ForEach(Release);
        SymbolHOPanel.Hide();
        base.OnLeave();
    }
}
