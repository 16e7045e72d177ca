/*
 * A window type whose load callback and lifecycle overrides all do nothing.
 */
using UnityEngine;

public class InGameLoading : UIBaseWindow
{
	private void Awake()
	{
	}

	public void OnLoadSuccess()
	{
	}

	public override void OnWindowEnable()
	{
	}

	public override void OnWindowExit()
	{
	}

	public override void OnWindwoDisable()
	{
	}
}
