/*
 * Unity component whose public array Unity serializes, making gift popup configs editable in the
 * Inspector.
 */
using UnityEngine;

public class GiftBoxPopupConfigContainer : MonoBehaviour
{
	public GiftBoxPopupConfig[] giftConfigArray;
}
