/*
 * Static logging hooks that take a module name plus an exception or message.
 */
using System;

namespace MidaTia
{
    class ContentServer
    {
        public static void PrintfError(string modelname, Exception ex)
        {

        }

        public static void PrintfInfo(string modelname, string msg)
        {
            
        }
    }
}
