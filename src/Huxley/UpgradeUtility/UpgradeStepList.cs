using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility
{
	/// <summary>
	/// A list of upgrade steps that need to be executed. The upgrade steps can be 
	/// accessed and enumerated over.
	/// </summary>
	internal sealed class UpgradeStepList : IEnumerable<UpgradeStepList.UpgradeStepHandle>, IDisposable
	{
		/// <summary>
		/// Wraps a step and forwards its status events; Release unhooks the handler before
		/// disposing, so a disposed step raises nothing more.
		/// </summary>
		internal sealed class UpgradeStepHandle : IDisposable
		{
			public UpgradeStep Step { get; private set; }

			public delegate void StatusHandler(UpgraderEventDetails eventDetails);
			public event StatusHandler OnStatusUpdateEvent;

			public UpgradeStepHandle(UpgradeStep step)
			{
				Step = step;
				Step.OnStatusUpdateEvent += StepStatusHandler;
			}

			public void Release()
			{
				if (Step != null)
				{
					Step.OnStatusUpdateEvent -= StepStatusHandler;
					Step.Dispose();
					Step = null;
				}
			}

			public UpgraderEventDetails EventDetails
			{
				get
				{
					return Step == null ? null : Step.EventDetails;
				}
			}

			/// <summary>
			/// Returns 0 once the step has been released.
			/// </summary>
			public int InitialiseStep()
			{
				return Step == null ? 0 : Step.InitStep();
			}

			public void Process()
			{
				if (Step != null)
				{
					Step.Process();
				}
			}

			public void CloseDestDbCeConnection()
			{
				if (Step != null)
				{
					Step.CloseDestDbCeConnection();
				}
			}

			public void StepStatusHandler(UpgraderEventDetails eventDetails)
			{
				if (OnStatusUpdateEvent != null)
				{
					OnStatusUpdateEvent(eventDetails);
				}

			}

			public void Dispose()
			{
				Release();
				System.GC.SuppressFinalize(this);
			}
		} 

		/// <summary>
		/// IList for steps being upgraded in the list
		/// </summary>
		private IList<UpgradeStepHandle> StepList { get { return _stepList; } }
		/// <summary>
		/// Keeps insertion order, which is the order steps are enumerated and run.
		/// </summary>
		private readonly List<UpgradeStepHandle> _stepList = new List<UpgradeStepHandle>();

		/// <summary>
		/// Adds the specified step to the end of the list of upgrade steps
		/// </summary>
		/// <param name="step">The upgrade step to be added to the end of the list.</param>
		public void AddStep(UpgradeStep step)
		{
			StepList.Add(new UpgradeStepHandle(step));
		}

		/// <summary>
		/// Adds the specified steps to the end of the list of upgrade steps
		/// </summary>
		/// <param name="steps">The upgrade steps to be added to the end of the list.</param>
		public void AddSteps(IEnumerable<UpgradeStep> steps)
		{
			foreach (var step in steps)
			{
				AddStep(step);
			}
		}

		/// <summary>
		/// The number of steps currently in the list
		/// </summary>
		public int Count
		{
			get { return StepList.Count; }
		}

		/// <summary>
		/// Gets enumerator for the list
		/// </summary>
		/// <returns>Enumerator for the list</returns>
		public IEnumerator<UpgradeStepHandle> GetEnumerator()
		{
			return StepList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return StepList.GetEnumerator();
		}

		/// <summary>
		/// Disposes every handle and with it every step; the list itself keeps the released
		/// handles.
		/// </summary>
		public void Dispose()
		{
			foreach (var stepHandle in StepList)
			{

				stepHandle.Dispose();

			}
			GC.SuppressFinalize(this);
		}

	}
}
