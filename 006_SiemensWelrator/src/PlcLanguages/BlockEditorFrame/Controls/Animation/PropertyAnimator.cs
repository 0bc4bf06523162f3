/*
 * Drives time-based property animations off a 5 ms Windows Forms timer, with a shared instance for
 * common use. Each tick measures the seconds since the previous tick and passes them to every
 * registered animation's Update. It then drops finished animations, applies removals and additions
 * queued while running, and stops itself once none remain. Registration changes made while running
 * are deferred to the end of a cycle, and events mark the start and end of each cycle.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
	public class PropertyAnimator
	{
		private static readonly PropertyAnimator s_SharedAnimator = new();

		private System.Windows.Forms.Timer m_Timer;

		private const int c_TimerInterval = 5;

		/// <summary>
		/// -1 means there is no reference time yet, so the next update only records the time and
		/// animates nothing.
		/// </summary>
		private long m_LastTicks = -1L;

		/// <summary>
		/// Changes requested while Running wait here and are applied at the end of the next cycle.
		/// </summary>
		private System.Collections.Generic.List<IPropertyAnimation> m_AnimationsToRemove = new System.Collections.Generic.List<IPropertyAnimation>();

		private System.Collections.Generic.List<IPropertyAnimation> m_AnimationsToAdd = new System.Collections.Generic.List<IPropertyAnimation>();

		private System.Collections.Generic.List<IPropertyAnimation> m_Animations = new System.Collections.Generic.List<IPropertyAnimation>();

		private System.Collections.Generic.List<IPropertyAnimation> m_FinishedAnimatables = new System.Collections.Generic.List<IPropertyAnimation>();

		private bool m_IsForcing;

		public static PropertyAnimator SharedAnimator => s_SharedAnimator;

		public bool Running
		{
			get;
			private set;
		}

		public bool RemoveFinishedAnimatable
		{
			get;
			set;
		}

		public bool UpdateInProgress
		{
			get;
			private set;
		}

		public event System.EventHandler AnimationCycleStart;

		public event System.EventHandler AnimationCycleFinished;

		public PropertyAnimator()
		{
			m_Timer = new System.Windows.Forms.Timer
			{
				Interval = 5
			};
			m_Timer.Tick += new System.EventHandler(Timer_Tick);
		}

		/// <summary>
		/// Refused while inside an Update or another forced run, so an animation calling it from
		/// its own Update cannot recurse.
		/// </summary>
		public void ForceUpdateAnimations()
		{
			if (Running && !UpdateInProgress && !m_IsForcing)
			{
				long nowTicks = System.DateTime.UtcNow.Ticks;
				m_IsForcing = true;
				UpdateAnimations(nowTicks);
				m_IsForcing = false;
			}
		}

		public void RegisterAnimation(IPropertyAnimation animation)
		{
			lock (this)
			{
				if (!m_Animations.Contains(animation))
				{
					if (!Running)
					{
						m_Animations.Add(animation);
					}
					else if (!m_AnimationsToAdd.Contains(animation))
					{
						m_AnimationsToAdd.Add(animation);
					}
				}
			}
		}

		/// <summary>
		/// While stopped the animation is dropped at once without Dispose; while running it is
		/// queued, then removed and disposed at the end of the next cycle.
		/// </summary>
		public void UnRegisterAnimation(IPropertyAnimation animation)
		{
			lock (this)
			{
				if (!Running)
				{
					m_Animations.Remove(animation);
				}
				else if (animation != null && !m_AnimationsToRemove.Contains(animation))
				{
					m_AnimationsToRemove.Add(animation);
				}
			}
		}

		public void Start()
		{
			if (!Running && m_Animations.Count != 0)
			{
				Running = true;
				m_LastTicks = -1L;
				m_Timer.Start();
			}
		}

		public void StopAndUnregisterAnimations()
		{
			m_Timer.Stop();
			m_LastTicks = -1L;
			Running = false;
			m_Animations.Clear();
		}

		/// <summary>
		/// Start after Stop takes a fresh timestamp, so time spent stopped is never counted as
		/// elapsed.
		/// </summary>
		public void Stop()
		{
			if (m_Animations.Count > 0 && Running)
			{
				Running = false;
				m_Timer.Stop();
				m_LastTicks = -1L;
			}
		}

		private void Timer_Tick(object sender, System.EventArgs eventArgs)
		{
			lock (this)
			{
				if (Running)
				{
					long nowTicks = System.DateTime.UtcNow.Ticks;
					UpdateAnimations(nowTicks);
				}
			}
		}

		private void UpdateAnimations(long nowTicks)
		{
			lock (this)
			{
				if (m_LastTicks == -1)
				{
					m_LastTicks = nowTicks;
				}
				else if (nowTicks >= m_LastTicks)
				{
					if (this.AnimationCycleStart != null)
					{
						this.AnimationCycleStart(this, System.EventArgs.Empty);
					}
					long elapsedTicks = nowTicks - m_LastTicks;
					// Ticks are 100 ns units: 50,000 ticks / 10,000 = 5 ms, and / 1,000 more =
					// 0.005 s.
					float delta = (float)elapsedTicks / 10000f / 1000f;
					bool hasAnimated = false;
					System.Collections.Generic.List<IPropertyAnimation> finishedAnimatables = m_FinishedAnimatables;
					// Iterates a copy so the loop stays valid if m_Animations changes during an
					// Update, for example through Stop followed by RegisterAnimation.
					System.Collections.Generic.List<IPropertyAnimation> animations = new System.Collections.Generic.List<IPropertyAnimation>(m_Animations);
					for (int i = 0; i < animations.Count; i++)
					{
						IPropertyAnimation propertyAnimation = animations[i];
						if (propertyAnimation != null)
						{
							UpdateInProgress = true;
							hasAnimated |= propertyAnimation.Update(delta);
							UpdateInProgress = false;
							// Finished animations leave the active list below but are not
							// disposed.
							if (propertyAnimation.Finished && !finishedAnimatables.Contains(propertyAnimation))
							{
								finishedAnimatables.Add(propertyAnimation);
							}
						}
					}
					m_LastTicks = nowTicks;
					foreach (IPropertyAnimation item in finishedAnimatables)
					{
						m_Animations.Remove(item);
					}
					foreach (IPropertyAnimation item2 in m_AnimationsToRemove)
					{
						m_Animations.Remove(item2);
						m_AnimationsToAdd.Remove(item2);
						item2.Dispose();
					}
					m_AnimationsToRemove.Clear();
					// Animations registered during a running cycle join only after the removals,
					// so one that was added and removed in the same cycle stays out.
					foreach (IPropertyAnimation item3 in m_AnimationsToAdd)
					{
						m_Animations.Add(item3);
					}
					m_AnimationsToAdd.Clear();
					// Once the last animation has finished or been removed, the animator stops and
					// needs Start again.
					if (m_Animations.Count == 0)
					{
						Running = false;
						m_LastTicks = -1L;
						m_Timer.Stop();
					}
					finishedAnimatables.Clear();
					if (this.AnimationCycleFinished != null)
					{
						this.AnimationCycleFinished(this, hasAnimated ? AnimatorEventArgs.AnimatedInstance : AnimatorEventArgs.NonAnimatedInstance);
					}
				}
			}
		}
	}
}
