/*
 * Exception type that Debugger's assertion helpers throw when a check fails.
 */
using System;

public class AssertException : Exception {
    public AssertException() {
    }
    public AssertException(string message) : base(message) {
    }
    public AssertException(string message, Exception innerException) : base(message, innerException) {
    }
}
