/*
 * Base panel whose Create and Appear hooks do nothing; DisAppear destroys the GameObject.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
	public virtual void Create()
	{
	}

	public virtual void Appear()
	{
	}

	public virtual void DisAppear()
	{
		Destroy(gameObject);
	}
}
