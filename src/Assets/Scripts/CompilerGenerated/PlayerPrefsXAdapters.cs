/*
 * Lets sinks that expect a list of Quaternion or Color be used as a ListReceiveHandler, which
 * takes an untyped IList and a byte array. Adapt stores the sink in a new adapter and returns that
 * adapter's Invoke as the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CompilerGenerated
{
    [Serializable]
    internal sealed class QuaternionListAdapter
    {
        protected QuaternionListSink QuaternionSink;
        public QuaternionListAdapter(QuaternionListSink from)
        {
            QuaternionSink = from;
        }
        public void Invoke(IList list, byte[] bytes)
        {
            // The cast needs the list to be a List<Quaternion> at runtime. Any other IList throws
            // InvalidCastException before the sink runs.
            QuaternionSink((List<Quaternion>)list, bytes);
        }
        public static ListReceiveHandler Adapt(QuaternionListSink from)
        {
            return new ListReceiveHandler(new QuaternionListAdapter(from).Invoke);
        }
    }
}
namespace CompilerGenerated
{
    [Serializable]
    internal sealed class ColorListAdapter
    {
        protected ColorListSink ColorSink;
        public ColorListAdapter(ColorListSink from)
        {
            ColorSink = from;
        }
        public void Invoke(IList list, byte[] bytes)
        {
            // Same rule as the Quaternion adapter: only a List<Color> gets past this cast.
            ColorSink((List<Color>)list, bytes);
        }
        public static ListReceiveHandler Adapt(ColorListSink from)
        {
            return new ListReceiveHandler(new ColorListAdapter(from).Invoke);
        }
    }
}
