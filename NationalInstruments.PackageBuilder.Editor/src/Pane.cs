/*
 * Message types passed between editor components: lock, unlock and cancelling notices for
 * long-running commands, and a Message base that carries a payload tagged with a MessageType. The
 * subclasses fix the MessageType and expose the payload with a narrower type.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Editor.Views;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
	public class CommandLockMessage
	{
		/// <summary>
		/// The panes reported as busy while the command runs, together with the caption to show for
		/// them.
		/// </summary>
		public IEnumerable<Pane> BusyPanes { get; }
		public string BusyCaption { get; }

		public CommandLockMessage(IEnumerable<Pane> busyPanes, string busyCaption)
		{
			BusyPanes = busyPanes;
			BusyCaption = busyCaption;
		}
	}

	public class CommandUnlockMessage
	{
		public CommandUnlockMessage() { }
	}

	public class CommandCancellingMessage
	{
		public CommandCancellingMessage() { }
	}

	public class Message
	{
		public MessageType MessageType { get; }

		public object Payload { get; }

		public Message(object payload, MessageType messageType)
		{
			Payload = payload;
			MessageType = messageType;
		}
	}
	
	public class ShowInAllPanesMessage : Message {
		/// <summary>
		/// The base constructor stores the same object, so reading Payload through a Message
		/// reference yields it as object, while this hiding property returns it typed.
		/// </summary>
		public ShowInAllPanesMessage(IEnumerable<ISelectableObject> payload) : base(payload, MessageType.ShowInAll) { Payload = payload; }

		/// <summary>
		/// The selected objects, typed like ShowPaneMessage.Pane, so handlers need no cast.
		/// </summary>
		public new IEnumerable<ISelectableObject> Payload { get; }
	}
	
	public class ShowInSourcePaneMessage : Message {
		public ShowInSourcePaneMessage(IEnumerable<ISourceItem> payload) : base(payload, MessageType.ShowInSource) { Payload = payload; }

		/// <summary>
		/// The source items to select, typed so handlers need no cast.
		/// </summary>
		public new IEnumerable<ISourceItem> Payload { get; }
	}

	public class ShowPaneMessage : Message
	{
		public Pane Pane { get; }

		/// <summary>
		/// PaneManager registers for this message and navigates to the region mapped to Pane.
		/// </summary>
		public ShowPaneMessage(Pane pane) : base(pane, MessageType.ShowPane)
		{
			Pane = pane;
		}
	}
}
