/// <summary>
/// Gets a command's words, name first; returns an answer to log.
/// </summary>
public delegate string CommandHandler(string[] commandInput);
