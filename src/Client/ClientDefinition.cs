/*
 * Client-wide constant giving the number of guardian book chapters.
 */
using UnityEngine;

namespace Client
{
    public class ClientDefinition
    {
        public const int guardianBookChapterCount = 17;
    }
}
