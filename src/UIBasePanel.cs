/*
 * Base class for UI panels. It tracks every live panel, at most one modal current panel, and a
 * queue of panels waiting to show. The Show variants differ in where they place this panel in the
 * queue before hiding the current one. When a modal panel finishes hiding, OnHideComplete shows
 * the last queued entry and removes it. Panels with needBack also show and hide the shared back
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIBasePanel : MonoBehaviour {
	/// <summary>
	/// Filled in Awake and emptied in OnDestroy. A HashSet has no defined order, so GetPanel
	/// returns an arbitrary match when names repeat.
	/// </summary>
	static HashSet<UIBasePanel> _allPanels = new HashSet<UIBasePanel>();

	static protected UIBasePanel _current = null;	// only modal
	static List<UIBasePanel> _queue = new List<UIBasePanel>();

	protected Animator animator;

    public bool needBack = false;
    public bool isModal = true;

    public UnityEvent WhenShow;
    public UnityEvent WhenClose;

	public bool visible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}


	static public void ClearQueue()
	{
		_queue.Clear();
	}

	static public bool HaveQueue()
	{
		return _queue.Count > 0;
	}

	static public bool HaveCurrent()
	{
		return _current != null;
	}

	static public UIBasePanel GetPanel(string namePanel){
		foreach(var panel in _allPanels){
			if(panel.name == namePanel)
				return panel;
		}
		return null;
	}

	public static void HideAll()
	{
		ClearQueue();
		foreach (UIBasePanel p in _allPanels)
		{
			if (p.isModal && p.visible)
				p.Hide();
		}
	}


	protected virtual void Awake()
	{
		_allPanels.Add(this);

		animator = GetComponent<Animator>();
		if ( animator )
			animator.SetBool("showing", false);
	}

	protected virtual void OnDestroy()
	{
		_allPanels.Remove(this);
	}

	public void ShowSwap()
	{
		if ( _current == this )
			return;



		if ( _current != null )
		{
			_queue.Remove(this);
			// Removing first keeps one entry per panel. Placed last, this panel is the next one
			// shown after the current one hides.
			_queue.Add(this);
			
			_current.Hide();
		}
		else
			Show();
	}
	
	public void ShowQueue()
	{
		if( _current == this)
			return;

		if (_current != null){
			_queue.Remove(this);
			// Inserting at the front makes this the last queued panel to appear.
			_queue.Insert(0,this);
		}
		else
			Show();
	}

	public void ShowNext()
	{
		if ( _current == this )
			return;

		if (_current != null)
		{
			// With current A and queue [B], C.ShowNext gives [B, A, C]. C shows after A hides,
			// then A returns, then B.
			_queue.Remove(_current);
			_queue.Add(_current);
			_queue.Remove(this);
			_queue.Add(this);
			
			_current.Hide();
		}
		else
			Show();
	}

	public void ShowClose()
	{
		if ( _current == this )
			return;
		
		HideAll();

		Show();
	}
	

	public void Show()
	{
		if ( _current == this )
			return;

		visible = true;
        WhenShow.Invoke();

        if (isModal)
        {
            _current = this;
        }

		if (UIBackPanel.current && needBack)
		{
			UIBackPanel.current.Show();
		}
        


		OnShow();
		
		if (animator != null)
		{
			animator.SetBool("showing", true);
		}
	}



    public static void ResetCurrent()
    {
        _current = null;
    }

	public void Hide()
	{
        // _current is cleared even when the panel is already hidden.
        if (_current == this)
            _current = null;

		if ( ! visible ) return;

        
        // The back panel stays up while queued panels are still waiting to appear.
        if (needBack && _queue.Count == 0 && UIBackPanel.current != null)
        {
            UIBackPanel.current.Hide();
        }
        
		WhenClose.Invoke();

		OnHide();

		// With an animator, OnHideComplete is not called here, so the object stays active until it
		// runs.
		if (animator != null)
		{
			animator.SetBool("showing", false);
		}
		else
		{
			OnHideComplete();
		}
	}

	protected virtual void OnShow()
	{
		
	}

	protected virtual void OnHide()
	{


    }

    protected virtual void OnHideComplete()
    {
        visible = false;

		if (isModal && _queue.Count > 0)
		{
			_queue[_queue.Count-1].Show();
			_queue.RemoveAt(_queue.Count-1);
		}
        
    }
}
