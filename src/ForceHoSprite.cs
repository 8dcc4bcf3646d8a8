/*
 * Only stores one sprite reference, assigned in the Inspector; it has no behaviour.
 */
using UnityEngine;
using System. Collections;

public class ForceHoSprite : MonoBehaviour {

	public Sprite HoSprite;
}
