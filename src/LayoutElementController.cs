/*
 * Animates or resets a LayoutElement against values captured once in Awake. ScalePreferredWidth
 * multiplies the captured preferred width and either applies it at once or starts a coroutine that
 * eases toward it. Starting a new ease stops any running one, so only one animation drives the
 * width at a time. ClearLayoutElement and SetDefaultValues overwrite every field, the first with
 * Unity's unset values and the second with the Awake snapshot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class LayoutElementController : MonoBehaviour
{
	/// <summary>
	/// Fraction of the remaining gap closed per second. Each frame the coroutine uses speed times
	/// deltaTime as the Lerp factor.
	/// </summary>
	[SerializeField]
	[Range(0.1f, 5f)]
	private float widthScaleSpeed = 1f;

	private LayoutElement layoutElement;

	/// <summary>
	/// Snapshot taken in Awake. Being a struct, it is a copy, so later edits to the LayoutElement
	/// never change the defaults that scaling and SetDefaultValues use.
	/// </summary>
	private LayoutElementController.LayoutElementValues defaultLayoutElementValues;

	private Coroutine scalePreferredWidthCoroutine;

	public LayoutElementController()
	{
	}

	private void Awake()
	{
		this.layoutElement = base.GetComponent<LayoutElement>();
		this.defaultLayoutElementValues = this.CopyLayoutElementValues(this.layoutElement);
	}

	private LayoutElementController.LayoutElementValues CopyLayoutElementValues(LayoutElement layoutElemnt)
	{
		return new LayoutElementController.LayoutElementValues(layoutElemnt);
	}

	public void ScalePreferredWidth(float multiplier, bool instant)
	{
		// The target always comes from the default width, not the current one. For example, a
		// default of 200 with multiplier 1.5 gives 300 no matter how often the method is called.
		float targetWidth = this.defaultLayoutElementValues.preferredWidth * multiplier;
		if (instant)
		{
			this.layoutElement.preferredWidth = targetWidth;
			return;
		}
		// Stopping the previous coroutine keeps two animations from pulling preferredWidth toward
		// different targets in the same frame.
		if (this.scalePreferredWidthCoroutine != null)
		{
			base.StopCoroutine(this.scalePreferredWidthCoroutine);
			this.scalePreferredWidthCoroutine = null;
		}
		this.scalePreferredWidthCoroutine = base.StartCoroutine(this.ScalePreferredWidthCoroutine(targetWidth, this.widthScaleSpeed));
	}

	public void ClearLayoutElement()
	{
		this.layoutElement.ignoreLayout = false;
		// In Unity's LayoutElement, -1 marks a value as unset, and 1 is the component's default
		// layout priority.
		this.layoutElement.minWidth = -1f;
		this.layoutElement.minHeight = -1f;
		this.layoutElement.preferredWidth = -1f;
		this.layoutElement.preferredHeight = -1f;
		this.layoutElement.flexibleWidth = -1f;
		this.layoutElement.flexibleHeight = -1f;
		this.layoutElement.layoutPriority = 1;
	}

	public void SetDefaultValues()
	{
		this.layoutElement.ignoreLayout = this.defaultLayoutElementValues.ignoreLayout;
		this.layoutElement.minWidth = this.defaultLayoutElementValues.minWidth;
		this.layoutElement.minHeight = this.defaultLayoutElementValues.minHeight;
		this.layoutElement.preferredWidth = this.defaultLayoutElementValues.preferredWidth;
		this.layoutElement.preferredHeight = this.defaultLayoutElementValues.preferredHeight;
		this.layoutElement.flexibleWidth = this.defaultLayoutElementValues.flexibleWidth;
		this.layoutElement.flexibleHeight = this.defaultLayoutElementValues.flexibleHeight;
		this.layoutElement.layoutPriority = this.defaultLayoutElementValues.layoutPriority;
	}

	private IEnumerator ScalePreferredWidthCoroutine(float targetWidth, float animationSpeed)
	{
		// Eases exponentially. Going from 200 to 300 with speed 1 and a 0.016 s frame moves 1.6 to
		// 201.6, and the loop ends once the gap is within 1, then snaps exactly onto the target.
		while (Mathf.Abs(this.layoutElement.preferredWidth - targetWidth) > 1f)
		{
			this.layoutElement.preferredWidth = Mathf.Lerp(this.layoutElement.preferredWidth, targetWidth, animationSpeed * Time.deltaTime);
			yield return null;
		}
		this.layoutElement.preferredWidth = targetWidth;
		yield break;
	}

	/// <summary>
	/// Plain copy of the eight LayoutElement settings. One constructor reads them from a component,
	/// and the other takes them explicitly.
	/// </summary>
	public struct LayoutElementValues
	{
		public bool ignoreLayout;

		public float minWidth;

		public float minHeight;

		public float preferredWidth;

		public float preferredHeight;

		public float flexibleWidth;

		public float flexibleHeight;

		public int layoutPriority;

		public LayoutElementValues(LayoutElement layoutElement)
		{
			this.ignoreLayout = layoutElement.ignoreLayout;
			this.minWidth = layoutElement.minWidth;
			this.minHeight = layoutElement.minHeight;
			this.preferredWidth = layoutElement.preferredWidth;
			this.preferredHeight = layoutElement.preferredHeight;
			this.flexibleWidth = layoutElement.flexibleWidth;
			this.flexibleHeight = layoutElement.flexibleHeight;
			this.layoutPriority = layoutElement.layoutPriority;
		}

		public LayoutElementValues(bool ignoreLayout, float minWidth, float minHeight, float preferredWidth, float preferredHeight, float flexibleWidth, float flexibleHeight, int layoutPriority)
		{
			this.ignoreLayout = ignoreLayout;
			this.minWidth = minWidth;
			this.minHeight = minHeight;
			this.preferredWidth = preferredWidth;
			this.preferredHeight = preferredHeight;
			this.flexibleWidth = flexibleWidth;
			this.flexibleHeight = flexibleHeight;
			this.layoutPriority = layoutPriority;
		}
	}
}
