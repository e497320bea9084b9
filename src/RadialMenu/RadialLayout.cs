/*
 * Places child RectTransforms on a circle of radius fDistance around this object's centre. It
 * recalculates on enable, whenever Unity asks for layout input, and when UpdateFDistance changes
 * the radius. Children are stepped clockwise from startAngle plus one step, then given pivots so
 * they extend away from the centre.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RadialMenu {
	public class RadialLayout : LayoutGroup {
		public float fDistance;
		[Range(0f, 360f)]
		public float minAngle, maxAngle, startAngle;
	
		private float m_maxAngle, m_minAngle;
	
		protected override void OnEnable() 
		{
			base.OnEnable();
			CalculateRadial();
			m_maxAngle = maxAngle;
			m_minAngle = minAngle;
		}
	
		public override void SetLayoutHorizontal() { }
	
		public override void SetLayoutVertical() { }
	
		public override void CalculateLayoutInputVertical() 
		{
			CalculateRadial();
		}
	
		public override void CalculateLayoutInputHorizontal() 
		{
			CalculateRadial();
		}
	
		public void UpdateFDistance(float fdist) {
			fDistance = fdist;
			CalculateRadial();
		}
	
		private void CalculateRadial() 
		{
			m_Tracker.Clear();
			if (transform.childCount == 0)
				return;

			// Ends of the arc each get a child; a full 360 range divides by count instead, e.g. 4
			// children sit 90 degrees apart. A single child sits at startAngle.
			float fOffsetAngle = transform.childCount == 1 ? 0 : (maxAngle - minAngle) / (transform.childCount-1);
			if ((maxAngle-minAngle) == 360) {
				fOffsetAngle = (maxAngle-minAngle) / (transform.childCount);
			}
	
			// A startAngle of 90 is rewritten to 0, and the change persists for later passes.
			if (startAngle == 90) {
				startAngle = 0;
			}
			// Example: startAngle 0, minAngle 0, maxAngle 180 and three children give a step of
			// 90, so children land at 90, 0 and -90 degrees.
			float fAngle = startAngle + fOffsetAngle;
			foreach(RectTransform child in transform) 
			{
				Vector3 pos = new Vector3(Mathf.Cos(fAngle * Mathf.Deg2Rad), Mathf.Sin(fAngle * Mathf.Deg2Rad), 0);
				child.localPosition = pos * fDistance;
				child.pivot = child.anchorMax = child.anchorMin = new Vector2(0.5f, 0.5f);
				fAngle -= fOffsetAngle;
			}
			foreach (RectTransform child in transform)
			{
				// Children clearly right of centre pivot on their left edge and those clearly left
				// on their right edge. Near-centre children pivot on the right edge only when the
				// second child sits left of x = -2.
				if (child.localPosition.x > child.sizeDelta.x / 2)
				{
					child.pivot = new Vector2(0, 0.5f);
				} 
				else if (child.localPosition.x < -(child.sizeDelta.x / 2))
				{
					child.pivot = new Vector2(1, 0.5f);
				}
				else if (transform.childCount > 1 && transform.GetChild(1).localPosition.x < -2) 
				{
					child.pivot = new Vector2(1, 0.5f);
				}
				else 
				{
					child.pivot = new Vector2(0f, 0.5f);
				}
			}
		}
	}
}
