using System;
using UnityEngine;
using System.Runtime.InteropServices;
using NatCamU.Core;
using NatCamU.Core.Utilities;

namespace NatCamU.Dispatch {

	/// <summary>
	/// The render dispatcher, used to issue the native plugin's render event every frame.
	/// </summary>
	[CoreDoc(Doc.RD1)]
	public sealed class RenderDispatch : MainDispatch {

		#region --Op vars--

		private const string Assembly = "NatCamRenderDispatch";
		private static Action renderAction;
		[ DllImport(Assembly, EntryPoint = "OnRender")]
		private static extern IntPtr OnRender ();

		#endregion


		#region --Inits--
		/// <summary>
		/// Initialize the render dispatcher
		/// </summary>
		[CoreDoc(Doc.RD2)]
		public RenderDispatch () : base() {
			// Calls base.Dispatch explicitly because the override below discards every action, so
			// a virtual call would drop the render task. Passing true repeats it every frame;
			// OnRender supplies the native callback Unity runs on the render thread.
			base.Dispatch(() => { GL.IssuePluginEvent(OnRender(), 0); }, true);
			Utilities.LogVerbose("Initialized render dispatcher");
		}
		#endregion
		
		
		#region --Utilities--
        /// <summary>
		/// Ignores the action; the render dispatcher only runs its own render event
		/// </summary>
        /// <param name="action">Action to enqueue</param>
		/// <param name="repeat">Should the action be repeated</param>
		[CoreDoc(Doc.RD3)]
		public override void Dispatch (Action action, bool repeat) {}
		#endregion
	}
}
