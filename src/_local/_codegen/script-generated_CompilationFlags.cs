/*
 * Holds a compile-time switch that the expression root returns for its first value expression.
 */
namespace __MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__
{
    public static class CompilationFlags
    {
        // The activity runs its body in the library's own folder and restores the caller's current directory afterwards.
        public const bool EnableCurrentDirectoryWrapper = true;
    }
}
