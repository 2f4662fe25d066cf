using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene : Screen
{
    public Dictionary<string, List<Task>> activeTasks { get; set; }

    public Task AddApplyToolTask(string toolName, ActiveZone zone, Action<Task> onApply, Cursor.Type cursor, bool flag = true)
    {
        throw new NotImplementedException("issue 7");
    }

    public Task AddFindToolTask(string toolName, GameObject toolObject, ActiveZone zone, Action<Task> onFind)
    {
        throw new NotImplementedException("issue 7");
    }

    public Task AddTriggerTask(ActiveZone zone, Action<Task> onTrigger, Cursor.Type cursor)
    {
        throw new NotImplementedException("issue 7");
    }

    public void CreateLevelLink(ActiveZone zone, string levelName, Cursor.Type cursor)
    {
        throw new NotImplementedException("issue 7");
    }

    public void CreateLevelLink(string zoneName, string levelName, Cursor.Type cursor)
    {
        throw new NotImplementedException("issue 7");
    }

    public void CreateMGLink(ActiveZone zone, string levelName, Cursor.Type cursor)
    {
        throw new NotImplementedException("issue 7");
    }

    public void FlyToDiary(GameElement element, string pageName, bool flag = true)
    {
        throw new NotImplementedException("issue 7");
    }

    public static bool m_dontDropTool;

    public string m_returnLocationID;

    public static void MoveArrowScroll(Scene.ZoneScrollType type, float time, Vector3 offset)
    {
        throw new NotImplementedException("issue 7");
    }

    protected virtual void OnToolFoundFinish(Tool tool)
    {
        throw new NotImplementedException("issue 7");
    }

    public virtual void OnWrongTool(ApplyToolTask task)
    {
        throw new NotImplementedException("issue 7");
    }

    public void PlayFrogAnimation(Animator animator, Animator shadowAnimator, string animationName, float duration, System.Action onFinish)
    {
        throw new NotImplementedException("issue 7");
    }

    public bool readyToPlay { get; set; }

    public void ScrollTo(Vector2 position, System.Action onFinish)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ScrollTo(Vector2 position, bool animated)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ScrollTo(Vector2 position, float time)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ShowPostCard(Sprite postCard, System.Action onClose)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ShowTip(string tipKey)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ShowTipOnClick(ActiveZone zone, params string[] tipKeys)
    {
        throw new NotImplementedException("issue 7");
    }

    public enum ZoneScrollType
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
