/// <summary>
/// Holds one shared, read-only settings instance; LogoSize is fixed at 48.
/// </summary>
public sealed class AppConfig
{
    public static AppConfig Instance { get; } = new AppConfig();

    public double LogoSize { get; } = 48;
}
