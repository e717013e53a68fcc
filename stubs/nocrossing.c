/*
 * Desktop shim, preloaded (LD_PRELOAD) into mono. Mono's X11 driver turns pointer-enter into its
 * private message 0x0401, inside the 0x0400..0x0500 range that the forms claim for their own
 * messages, where Windows sends nothing. libX11 takes its events from libxcb through the dynamic
 * linker, so wrapping xcb's event calls here drops EnterNotify and LeaveNotify before Mono sees
 * them; every other event passes through.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <xcb/xcb.h>

typedef xcb_generic_event_t *(*event_call)(xcb_connection_t *);

static int crossing(const xcb_generic_event_t *event)
{
    int type = event->response_type & 0x7f;
    return type == XCB_ENTER_NOTIFY || type == XCB_LEAVE_NOTIFY;
}

/* Calls the real function until it gives an event that is not a crossing, or none. */
static xcb_generic_event_t *filtered(const char *name, xcb_connection_t *c)
{
    event_call real = (event_call)dlsym(RTLD_NEXT, name);
    xcb_generic_event_t *event;
    while ((event = real(c)) != NULL && crossing(event))
        free(event);
    return event;
}

xcb_generic_event_t *xcb_wait_for_event(xcb_connection_t *c)
{
    return filtered("xcb_wait_for_event", c);
}

xcb_generic_event_t *xcb_poll_for_event(xcb_connection_t *c)
{
    return filtered("xcb_poll_for_event", c);
}

xcb_generic_event_t *xcb_poll_for_queued_event(xcb_connection_t *c)
{
    return filtered("xcb_poll_for_queued_event", c);
}
