/*
 * Exception that carries only a message, passed straight to ApplicationException.
 */
using System;

namespace OKSTRAWerkzeug
{
public class NavigatorException : System.ApplicationException{
  public NavigatorException(string m) : base(m) { } // NavigatorException
} // NavigatorException
} // OKSTRAWerkzeug
