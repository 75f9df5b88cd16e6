/*
 * GUI value that tweens toward absolute or relative targets, reports completion through a delegate
 * and exposes an Update method.
 */
using UnityEngine;
using System;

public interface ITweenedGuiValue
{
	CDralaviaGenericDelegate<Action<ITweenedGuiValue>> DelegateTweeningComplete { get; set; }

	RectTransform GetRootElement();

	void AdjustValue(double _value, bool _bIsRelativeValue, bool _bImmediate);
	bool IsTweening();
	void StopTweening();
	void Update();
}
