namespace RensaNor.CodeUtilSharp.Provider.Legacy;

[Serializable]
internal class CodeUtilException : Exception
{
    public int ErrorCode { get; }

    /// <summary>
    /// Without a message, one is built from the code, for example "CodeUtil error: -3".
    /// </summary>
    public CodeUtilException(int errorCode, string? message = null)
        : base(message ?? $"CodeUtil error: {errorCode}")
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Throws a CodeUtilException for a negative (failed) native result; zero and positive results pass.
    /// </summary>
    public static void ThrowIfError(int errorCode, string? message = null)
    {
        if (errorCode < 0) throw new CodeUtilException(errorCode, message);
    }
}
