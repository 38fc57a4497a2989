/*
 * Defines exceptions for the visual state machine: a base type with a default message, and
 * subclasses for transition loops, deserialization, instantiation and I/O failures. Callers can
 * catch all of them through the base type or a single category. Every subclass takes a message,
 * and all except the loop exception also accept an inner exception.
 */
using System;

namespace NORLAFEN.Components.VisualStateMachine {
	public class StateMachineException : Exception {
		public StateMachineException() : base("Exception occurred in State Machine.") { }

		public StateMachineException(string message) : base(message) { }

		public StateMachineException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class StateMachineTransitionLoopException : StateMachineException {
		public StateMachineTransitionLoopException(string msg) : base(msg) { }
	}

	public class StateMachineDeserializationException : StateMachineException {
		public StateMachineDeserializationException(string msg) : base(msg) { }
		public StateMachineDeserializationException(string msg, Exception inner) : base(msg, inner) { }
	}

	public class StateMachineInstantiationException : StateMachineException {
		public StateMachineInstantiationException(string msg) : base(msg) { }

		public StateMachineInstantiationException(string msg, Exception inner) : base(msg, inner) { }
	}

	public class StateMachineIOException : StateMachineException {
		public StateMachineIOException(string msg) : base(msg) { }

		public StateMachineIOException(string msg, Exception inner) : base(msg, inner) { }
	}
}
