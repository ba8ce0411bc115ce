/*
 * Defines a hoop in the chain: placement, the link to the next hoop, height limits, passing, and
 * switching on or off.
 */
using UnityEngine;

public interface IHoop
{
	void SetPosition(Vector3 position);
	float GetX();
	void SetNext(IHoop hoop);
	IHoop GetNext();
	float GetMaxHeight();
	float GetNextMaxHeight(IHoop next);
	void Pass(int swish);
	void Activate();
	void SetFromAbstract(AbstractHoop abstractHoop);
	void Disable();
}
