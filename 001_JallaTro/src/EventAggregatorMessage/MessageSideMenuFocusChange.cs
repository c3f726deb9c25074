/*
 * Message naming, by Type, which side menu entry should receive focus.
 */
using System;

namespace JallaTro.EventAggregatorMessage
{
    public class MessageSideMenuFocusChange
    {
        public Type Focus { get; set; }

        public MessageSideMenuFocusChange(Type focus)
        {
            Focus = focus;
        }
    }
}
