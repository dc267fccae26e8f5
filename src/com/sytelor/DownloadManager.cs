/*
 * Queues download tasks by priority and starts up to DownloadThreadsCount of them at once from
 * Update. Download adds a task unless it is already queued or running. The waiting list stays
 * sorted from high to low priority, and each task's finish callback removes it from both lists.
 * Pause and Unpause forward to the running tasks and gate Update, while StopAndClean stops running
 * tasks and empties both queues.
 */
using System.Collections.Generic;

using System;

namespace com.sytelor
{
	public class DownloadManager : Singleton<DownloadManager>
	{
		public List<Task> WaitingTask
		{
			get	{return _waitingTask;}
		}
		
		public List<Task> ProcessingTask
		{
			get {return _processingTask;}
		}
		
		public bool IsPaused
		{
			get {return _isPaused;}
			private set {_isPaused = value;}
		}

		public int DownloadThreadsCount
		{
			get {return _downloadThreadsCount;}
			set {_downloadThreadsCount = value;}
		}
		
		/// <summary>
		/// Static, so every DownloadManager instance shares these queues.
		/// </summary>
		private static List<Task> _processingTask = new List<Task>();
		
		private static List<Task> _waitingTask = new List<Task>();
		
		private bool _isPaused;
		
		[UnityEngine.SerializeField]
		private int _downloadThreadsCount = 6;

		private void Update()
		{
			if (IsPaused)
			{
				return;
			}
			
			var index = 0;
			
			// A task stays in the waiting list while it runs, so index skips ahead and a task that
			// is already running is passed over, neither started nor counted twice.
			while (ProcessingTask.Count < DownloadThreadsCount && index < WaitingTask.Count)
			{
				var curTask = WaitingTask[index];
				
				index++;

				if (ProcessingTask.Contains(curTask))
				{
					continue;
				}

				// Hooked when the task starts, so a finished task leaves both lists and frees
				// unused assets, which opens a slot for a later Update to fill.
				curTask.onFinished += (value) =>
				{
					WaitingTask.Remove(curTask);
					
					ProcessingTask.Remove(curTask);

					UnityEngine.Resources.UnloadUnusedAssets();
				};
				
				curTask.Start();
				
				ProcessingTask.Add(curTask);
			}
		}
		
		public void Pause()
		{
			foreach (var task in ProcessingTask)
			{
				task.Pause();
			}

            IsPaused = true;
		}
		
		public void Unpause()
		{
			foreach (var task in ProcessingTask)
			{
				task.Unpause();
			}

            IsPaused = false;
		}
		
		public void StopAndClean()
		{
            foreach (var task in ProcessingTask)
            {
                task.Stop();
            }

            WaitingTask.Clear();
			
			ProcessingTask.Clear();
		}
		
		public void Download(Task task)
		{
			if (_IsDownloading(task))
			{
				return;
			}
			_AddTaskToWaitingList(task);
		}
		
		private bool _IsInWaitingList(Task task)
		{
            foreach (var waitingTask in WaitingTask)
			{
				if (waitingTask == task)
				{
					return true;
				}
			}
			
			return false;
		}
		
		private void _AddTaskToWaitingList(Task task)
		{
			if (_IsInWaitingList(task))
			{
				return;
			}

			// Inserts before the first task of lower priority, so it lands after any of equal
			// priority. Example: priorities 5, 3, 3, 1 plus a new 3 give 5, 3, 3, new 3, 1.
			int index = WaitingTask.FindIndex(x => x.Priority < task.Priority);

			index = index == -1 ? WaitingTask.Count : index;

			WaitingTask.Insert(index, task);
		}
		
		private bool _IsDownloading(Task task)
		{
            foreach (var waitingTask in WaitingTask)
			{
				if (waitingTask == task)
				{
					return true;
				}
			}
			
			return ProcessingTask.Contains(task);
		}
	}
}
