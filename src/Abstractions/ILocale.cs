/*
 * Declares how callers obtain the current locale, returned as a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace MusicMaker.Abstractions
{
    public interface ILocale
    {
        string GetCurrent();
    }
}
