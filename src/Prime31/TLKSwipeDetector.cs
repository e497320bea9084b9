/*
 * Recognises a single-finger swipe from the first live touch reported by TouchKitLite and raises
 * onSwipeDeteced with its direction. Update starts a new attempt when that touch begins, recording
 * start point and time and reloading the candidate directions from _swipesToDetect. On each later
 * move it calls checkForSwipeCompletion until the attempt succeeds. The check drops directions
 * contradicted by movement or by too much sideways drift. It succeeds once travel in a remaining
 * direction passes the minimum distance, storing swipeVelocity in centimetres per second.
 */
using System;
using UnityEngine;


namespace Prime31
{
	public class TLKSwipeDetector : MonoBehaviour
	{
		public float swipeVelocity;

		/// <summary>
		/// Attempts older than this fail; zero or less disables the time limit.
		/// </summary>
		public float timeToSwipe = 0.5f; // In seconds
		public float _minimumDistance = 2f; // In Cms
		public float _allowedVariance = 1.5f; // In Cms
		public SwipeDirection _swipesToDetect = SwipeDirection.All;

		public event Action<SwipeDirection> onSwipeDeteced;

		SwipeDirection completedSwipeDirection;

		/// <summary>
		/// Starts true so moves before any Began touch are ignored; set true after a swipe fires so
		/// one touch reports at most once.
		/// </summary>
		bool _didCompleteDetection = true;
		Vector2 _startPoint;
		float _startTime;
		/// <summary>
		/// Bitmask of directions still possible for the current touch; bits are only cleared until
		/// the next Began touch.
		/// </summary>
		SwipeDirection _swipeDetectionState;


		void Update()
		{
			if( TouchKitLite.instance.liveTouches.Count == 0 )
				return;

			var touch = TouchKitLite.instance.liveTouches[0];
			if( touch.phase == TouchPhase.Began )
			{
				_swipeDetectionState = _swipesToDetect;
				_startPoint = touch.position;
				_startTime = Time.time;
				_didCompleteDetection = false;
			}
			else if( touch.phase == TouchPhase.Moved )
			{
				if( !_didCompleteDetection )
				{
					if( checkForSwipeCompletion( touch ) )
					{
						_didCompleteDetection = true;

						if( onSwipeDeteced != null )
							onSwipeDeteced( completedSwipeDirection );
					}
				}
			}
		}


		bool checkForSwipeCompletion( TKTouch touch )
		{
			if( timeToSwipe > 0 )
			{
				var currentTime = Time.time;
				var dTime = currentTime - _startTime;
				if( dTime > timeToSwipe )
					return false;
			}

			// Movement against a direction rules it out for the rest of the touch, e.g. a
			// rightward delta with x > 0 clears Left.
			if( touch.deltaPosition.x != 0 || touch.deltaPosition.y != 0 )
			{
				if( touch.deltaPosition.x > 0 )
					_swipeDetectionState &= ~SwipeDirection.Left;

				if( touch.deltaPosition.x < 0 )
					_swipeDetectionState &= ~SwipeDirection.Right;

				if( touch.deltaPosition.y < 0 )
					_swipeDetectionState &= ~SwipeDirection.Up;

				if( touch.deltaPosition.y > 0 )
					_swipeDetectionState &= ~SwipeDirection.Down;
			}

			// Pixel distances are turned into centimetres so the thresholds mean the same physical
			// length on any screen density.
			var dXCm = Mathf.Abs( _startPoint.x - touch.position.x ) / TouchKitLite.instance.screenPixelsPerCm;
			var dYCm = Mathf.Abs( _startPoint.y - touch.position.y ) / TouchKitLite.instance.screenPixelsPerCm;

			// Check Left Swipe
			if( ( _swipeDetectionState & SwipeDirection.Left ) != 0 )
			{
				// Enough travel with too much drift on the other axis drops this direction for the
				// rest of the touch.
				if( dXCm > _minimumDistance )
				{
					if( dYCm < _allowedVariance )
					{
						completedSwipeDirection = SwipeDirection.Left;
						// Example: 3 cm covered in 0.2 s gives 15 cm per second.
						swipeVelocity = dXCm / ( Time.time - _startTime );
						return true;
					}
					else
						_swipeDetectionState &= ~SwipeDirection.Left;
				}
			}

			// Check Right Swipe
			if( ( _swipeDetectionState & SwipeDirection.Right ) != 0 )
			{
				if( dXCm > _minimumDistance )
				{
					if( dYCm < _allowedVariance )
					{
						completedSwipeDirection = SwipeDirection.Right;
						swipeVelocity = dXCm / ( Time.time - _startTime );
						return true;
					}
					else
						_swipeDetectionState &= ~SwipeDirection.Right;
				}
			}

			// Check Up Swipe
			if( ( _swipeDetectionState & SwipeDirection.Up ) != 0 )
			{
				if( dYCm > _minimumDistance )
				{
					if( dXCm < _allowedVariance )
					{
						completedSwipeDirection = SwipeDirection.Up;
						swipeVelocity = dYCm / ( Time.time - _startTime );
						return true;
					}
					else
						_swipeDetectionState &= ~SwipeDirection.Up;
				}
			}

			// Check Down Swipe
			if( ( _swipeDetectionState & SwipeDirection.Down ) != 0 )
			{
				if( dYCm > _minimumDistance )
				{
					if( dXCm < _allowedVariance )
					{
						completedSwipeDirection = SwipeDirection.Down;
						swipeVelocity = dYCm / ( Time.time - _startTime );
						return true;
					}
					else
						_swipeDetectionState &= ~SwipeDirection.Down;
				}
			}

			// No direction qualified yet, so the next move of the same touch is checked again.
			return false;
		}
	}
}
