/*
 * Base class that gives each new message a random Guid when it is constructed.
 */
using System;
namespace EvdaFen.SelfServe.App.Common.Messages {
	public class BaseMessage {
		/// <summary>
		/// The public setter lets callers replace the Guid the constructor assigned.
		/// </summary>
		public Guid Guid { get; set; }
		public BaseMessage()
					=> Guid = Guid.NewGuid();
	}
}
