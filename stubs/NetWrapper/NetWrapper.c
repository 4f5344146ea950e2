/*
 * Stand-in for the native NetWrapper plug-in (libNetWrapper) that PluginNetImport.cs loads with
 * DllImport("NetWrapper"). It does what that file's header describes over a real TCP connection:
 * a manager handle owns one non-blocking socket; startConnect begins the connect and
 * isConnectDone polls it; sendRequest writes the whole request packet; the reply bytes are read
 * as they arrive, packets whose ID is not the prepared reply ID (the plug ID packet the server
 * sends on connect) are skipped, and the reply is copied into the registered reply buffer, which
 * the caller regrows to the size the packet header declares. Everything runs on the caller's
 * thread; the calls that poll read what the socket has.
 */
#include <errno.h>
#include <fcntl.h>
#include <netdb.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

/* packet header: packet ID, packet size, plug ID, app version, VLA offset, access token */
#define HEADER_SIZE	(4 * 6)
#define SLOT_NUM	8

typedef struct {
	int req;
	int rep;
	unsigned char *ptr;	/* reply buffer registered by the caller */
	int size;
} Slot;

typedef struct {
	int sock;
	int connecting;
	int timeoutSec;
	time_t startTime;	/* of the connect, then of the request */
	char sendID[64];
	Slot slot[SLOT_NUM];
	int cur;		/* slot of the request in flight */
	unsigned char *rx;	/* bytes of the reply being received */
	int rxLen;
	int rxCap;
	int failed;		/* peer closed or socket error */
} Mng;

static int readInt(const unsigned char *p)
{
	return p[0] | (p[1] << 8) | (p[2] << 16) | (p[3] << 24);
}

static int timedOut(Mng *m)
{
	return m->timeoutSec > 0 && time(NULL) - m->startTime > m->timeoutSec;
}

static void closeSock(Mng *m)
{
	if (m->sock >= 0) {
		close(m->sock);
		m->sock = -1;
	}
	m->connecting = 0;
}

/* declared size of the packet at the head of rx, 0 until its header is in */
static int headSize(Mng *m)
{
	return m->rxLen >= HEADER_SIZE ? readInt(m->rx + 4) : 0;
}

/* reads what the socket has, drops whole packets that are not the awaited reply, and copies the
 * reply bytes into the registered buffer */
static void pump(Mng *m)
{
	Slot *s = &m->slot[m->cur];
	for (;;) {
		if (m->sock < 0 || m->connecting) {
			break;
		}
		if (m->rxLen == m->rxCap) {
			m->rxCap = m->rxCap ? m->rxCap * 2 : 1024;
			m->rx = (unsigned char *)realloc(m->rx, m->rxCap);
		}
		ssize_t n = recv(m->sock, m->rx + m->rxLen, m->rxCap - m->rxLen, 0);
		if (n > 0) {
			m->rxLen += (int)n;
			continue;
		}
		if (n == 0 || (errno != EAGAIN && errno != EWOULDBLOCK && errno != EINTR)) {
			m->failed = 1;
		}
		break;
	}
	for (;;) {
		int size = headSize(m);
		if (size < HEADER_SIZE || readInt(m->rx) == s->rep || m->rxLen < size) {
			break;
		}
		memmove(m->rx, m->rx + size, m->rxLen - size);
		m->rxLen -= size;
	}
	if (s->ptr != NULL && m->rxLen >= HEADER_SIZE && readInt(m->rx) == s->rep) {
		memcpy(s->ptr, m->rx, m->rxLen < s->size ? m->rxLen : s->size);
	}
}

EXPORT void *NetWrap_CreateMngHandle(void)
{
	Mng *m = (Mng *)calloc(1, sizeof(Mng));
	m->sock = -1;
	return m;
}

EXPORT void NetWrap_DeleteMngHandle(void *ptr)
{
	Mng *m = (Mng *)ptr;
	if (m == NULL) {
		return;
	}
	closeSock(m);
	free(m->rx);
	free(m);
}

EXPORT void *NetWrap_CreateDataHandle(int size)
{
	return calloc(size > 0 ? size : 1, 1);
}

EXPORT void NetWrap_DeleteDataHandle(void *ptr)
{
	free(ptr);
}

EXPORT int NetWrap_Init(Mng *m)
{
	closeSock(m);
	memset(m->slot, 0, sizeof(m->slot));
	m->cur = 0;
	m->rxLen = 0;
	m->failed = 0;
	m->timeoutSec = 0;
	return 0;
}

EXPORT int NetWrap_setTimeout(Mng *m, int sec)
{
	m->timeoutSec = sec;
	return 0;
}

EXPORT int NetWrap_term(Mng *m)
{
	closeSock(m);
	m->rxLen = 0;
	return 0;
}

EXPORT int NetWrap_startConnect(Mng *m, const char *sendID, const char *svrName, int port)
{
	struct addrinfo hints, *res = NULL, *ai;
	char portStr[16];

	closeSock(m);
	snprintf(m->sendID, sizeof(m->sendID), "%s", sendID ? sendID : "");
	snprintf(portStr, sizeof(portStr), "%d", port);
	memset(&hints, 0, sizeof(hints));
	hints.ai_family = AF_UNSPEC;
	hints.ai_socktype = SOCK_STREAM;
	if (svrName == NULL || getaddrinfo(svrName, portStr, &hints, &res) != 0) {
		return -1;
	}
	for (ai = res; ai != NULL; ai = ai->ai_next) {
		int sock = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
		if (sock < 0) {
			continue;
		}
		fcntl(sock, F_SETFL, fcntl(sock, F_GETFL, 0) | O_NONBLOCK);
		if (connect(sock, ai->ai_addr, ai->ai_addrlen) == 0 || errno == EINPROGRESS) {
			m->sock = sock;
			m->connecting = 1;
			break;
		}
		close(sock);
	}
	freeaddrinfo(res);
	if (m->sock < 0) {
		return -1;
	}
	m->failed = 0;
	m->rxLen = 0;
	m->startTime = time(NULL);
	return 0;
}

/* 1: connected, 0: still connecting, -1: failed */
EXPORT int NetWrap_isConnectDone(Mng *m)
{
	struct pollfd pfd;
	int err = 0;
	socklen_t len = sizeof(err);

	if (m->sock < 0) {
		return -1;
	}
	if (!m->connecting) {
		return 1;
	}
	pfd.fd = m->sock;
	pfd.events = POLLOUT;
	pfd.revents = 0;
	if (poll(&pfd, 1, 0) == 0) {
		return timedOut(m) ? -1 : 0;
	}
	if (getsockopt(m->sock, SOL_SOCKET, SO_ERROR, &err, &len) != 0 || err != 0) {
		closeSock(m);
		return -1;
	}
	m->connecting = 0;
	return 1;
}

EXPORT int NetWrap_disConnect(Mng *m)
{
	if (m->sock >= 0) {
		shutdown(m->sock, SHUT_RDWR);
	}
	return 0;
}

EXPORT int NetWrap_endConnect(Mng *m)
{
	closeSock(m);
	return 0;
}

EXPORT int NetWrap_startRequestPrepare(Mng *m, int req, int rep, int mngnum)
{
	if (mngnum < 0 || mngnum >= SLOT_NUM) {
		return -1;
	}
	m->slot[mngnum].req = req;
	m->slot[mngnum].rep = rep;
	m->slot[mngnum].ptr = NULL;
	m->slot[mngnum].size = 0;
	m->cur = mngnum;
	return 0;
}

EXPORT int NetWrap_setReplyPointer(Mng *m, void *ptr, int size)
{
	m->slot[m->cur].ptr = (unsigned char *)ptr;
	m->slot[m->cur].size = size;
	return 0;
}

EXPORT int NetWrap_sendRequest(Mng *m, const unsigned char *packet, int size)
{
	int sent = 0;

	if (m->sock < 0 || m->connecting) {
		return -1;
	}
	while (sent < size) {
		ssize_t n = send(m->sock, packet + sent, size - sent, MSG_NOSIGNAL);
		if (n > 0) {
			sent += (int)n;
		} else if (n < 0 && (errno == EAGAIN || errno == EWOULDBLOCK || errno == EINTR)) {
			struct pollfd pfd = { m->sock, POLLOUT, 0 };
			poll(&pfd, 1, 100);
		} else {
			m->failed = 1;
			return -1;
		}
	}
	m->startTime = time(NULL);
	return 0;
}

/* 1: the whole reply is in the reply buffer, 0: not yet, -1: closed, failed or timed out */
EXPORT int NetWrap_isRequestDone(Mng *m)
{
	Slot *s = &m->slot[m->cur];
	int size;

	pump(m);
	size = headSize(m);
	if (size >= HEADER_SIZE && readInt(m->rx) == s->rep && m->rxLen >= size && s->ptr != NULL && s->size >= size) {
		return 1;
	}
	if (m->failed || m->sock < 0 || timedOut(m)) {
		return -1;
	}
	return 0;
}

/* bytes of the reply received so far for the slot, at most its buffer size */
EXPORT int NetWrap_getRepSize(Mng *m, int mngnum)
{
	Slot *s;

	if (mngnum < 0 || mngnum >= SLOT_NUM) {
		return -1;
	}
	s = &m->slot[mngnum];
	pump(m);
	if (m->rxLen < HEADER_SIZE || readInt(m->rx) != s->rep) {
		return 0;
	}
	return m->rxLen < s->size ? m->rxLen : s->size;
}

/* the size the reply packet's header declares, 0 until the header is in */
EXPORT int NetWrap_getSizeFromPacket(Mng *m)
{
	pump(m);
	if (m->rxLen < HEADER_SIZE || readInt(m->rx) != m->slot[m->cur].rep) {
		return 0;
	}
	return headSize(m);
}

/* forgets the slot's buffer (the caller has freed it); the received bytes are kept */
EXPORT int NetWrap_resetRequestPrepare(Mng *m, int mngnum)
{
	if (mngnum < 0 || mngnum >= SLOT_NUM) {
		return -1;
	}
	m->slot[mngnum].ptr = NULL;
	m->slot[mngnum].size = 0;
	m->cur = mngnum;
	return 0;
}

EXPORT int NetWrap_resetReplyPointer(Mng *m, void *ptr, int size)
{
	NetWrap_setReplyPointer(m, ptr, size);
	pump(m);
	return 0;
}

EXPORT int NetWrap_getHeaderSize(Mng *m)
{
	return HEADER_SIZE;
}
