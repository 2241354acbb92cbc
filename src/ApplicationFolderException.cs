/*
 * Declares an exception type that carries no message or data of its own.
 */
using System;

namespace Gidget
{
    public class ApplicationFolderException : Exception
    {
        public ApplicationFolderException() : base()
        {

        }
    }
}
