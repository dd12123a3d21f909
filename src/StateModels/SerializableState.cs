/*
 * Carries a single string payload in a class marked serializable.
 */
using System;
using System.Web;

namespace StateModels
{
    [System.Serializable]
    internal class SerializableState
    {
		public string Payload;

         public SerializableState()
        {
        }
    }
}
