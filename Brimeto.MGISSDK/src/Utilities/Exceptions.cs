using System;

namespace Brimeto.MGISSDK.Utilities
{
  /// <summary>
  /// Exception class representing uninitialized/inaccessible object.
  /// </summary>
  public sealed class UninitializedObjectException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Access to uninitialized object.";
    
    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public UninitializedObjectException() 
      : base (excMsg)
    {
    }

    /// <summary>
    /// Constructor for the class.
    /// </summary>
    /// <param name="auxMessage">Auxiliary message showing detailed information about the exception in the given context.</param>
    public UninitializedObjectException(string auxMessage)
      : base (excMsg + ": " + auxMessage + ".")
    {
    }
  }

  /// <summary>
  /// Exception class representing cased when no connection is available.
  /// </summary>
  public sealed class NoConnectionException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "No database connection is available.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public NoConnectionException()
      : base(excMsg)
    {
    }
 
    /// <summary>
    /// Constructor for the class.
    /// </summary>
    /// <param name="auxMessage">Auxiliary message showing detailed information about the exception in the given context.</param>
    public NoConnectionException(string auxMessage)
      : base(excMsg + ": " + auxMessage + ".")
    {
    }
  }

  /// <summary>
  /// Exception class representing invalid input parameters - e.g. being null.
  /// </summary>
  public sealed class InvalidInputParameterException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Invalid input parameter.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public InvalidInputParameterException()
     : base(excMsg)
    {
    }

    /// <summary>
    /// Constructor for the class.
    /// </summary>
    /// <param name="auxMessage">Auxiliary message showing detailed information about the exception in the given context.</param>
    public InvalidInputParameterException(string auxMessage)
     : base(excMsg + ": " + auxMessage + ".")
    {
    }
  }

  /// <summary>
  /// Exception class representing case where data blob is not in expected format.
  /// </summary>
  public sealed class InvalidBlobFormatException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Invalid Blob Format";

    /// <summary>
    /// Constructor for the class.
    /// </summary>
    /// <param name="auxMessage">Auxiliary message showing detailed information about the exception in the given context.</param>
    public InvalidBlobFormatException(string auxMessage)
      : base(excMsg + ": " + auxMessage + ".")
    {
    }
  }

   /// <summary>
  /// Exception class representing case where data blob is of incompatible version.
  /// </summary>
  public sealed class InvalidBlobVersionException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Invalid Blob Version";

    /// <summary>
    /// Constructor for the class.
    /// </summary>
    /// <param name="auxMessage">Auxiliary message showing detailed information about the exception in the given context.</param>
    public InvalidBlobVersionException(string auxMessage)
      : base(excMsg + ": " + auxMessage + ".")
    {
    }
  }

  /// <summary>
  /// Exception class representing case where requested operation requires attribute value but it was not set.
  /// </summary>
  public sealed class AttributeValueNotSetException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Attribute value is not set.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public AttributeValueNotSetException()
      : base(excMsg)
    {
    }
  }

  /// <summary>
  /// Exception class representing case where requested operation requires WorldRectangle value but it was not set.
  /// </summary>
  public sealed class WorldRectangleNotSetException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "WorldRectangle is not set.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public WorldRectangleNotSetException()
      : base(excMsg)
    {
    }
  }

  /// <summary>
  /// Exception representing exceptional case where lock is called inside transaction.
  /// </summary>
  public sealed class CannotLockInsideTransactionException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Cannot lock inside transaction.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public CannotLockInsideTransactionException()
      : base(excMsg)
    {
    }
  }

  /// <summary>
  /// Exception class representing incorrect query to the database.
  /// </summary>
  public sealed class IncorrectQueryException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "Incorrect query - field number is not as expected.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public IncorrectQueryException()
        : base(excMsg)
    {
    }
  }

  /// <summary>
  /// Exception class representing invalid content of the database.
  /// </summary>
  public sealed class InvalidDatabaseContentException : Exception
  {
    /// <summary>
    /// Message shared by all instances of the class without Auxiliary message.
    /// </summary>
    private const string excMsg = "The content of the database is not valid.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public InvalidDatabaseContentException()
      : base(excMsg)
    {
    }
  }

  /// <summary>
  /// Exception class representing the case where the user expected a specific state of the transaction.
  /// </summary>
  public sealed class InvalidTransactionStateException : Exception
  {
    /// <summary>
    /// Fixed message; this exception has no constructor taking extra detail.
    /// </summary>
    private const string excMsg = "The method expects a different transaction state.";

    /// <summary>
    /// Basic constructor for the class.
    /// </summary>
    public InvalidTransactionStateException()
      : base(excMsg)
    {
    }
  }
}
