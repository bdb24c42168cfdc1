// Stand-in for the game's three servers (game server, challenge service, chat), for local runs and tests.
// Usage: node stubs/server/server.js [data.json]
// Game server: Socket.IO on 3001; challenge service: HTTP + JSON on 8080; chat: Socket.IO on 4000.
// State lives in memory, loaded from the data file; every request is logged to standard output.
'use strict';
const fs = require('fs');
const path = require('path');
const http = require('http');
const { Server } = require('socket.io');

const HOST = '127.0.0.1';
const GAME_PORT = 3001;
const WEB_PORT = 8080;
const CHAT_PORT = 4000;

// ---- State ----
const dataPath = path.resolve(process.argv[2] || path.join(__dirname, 'data.json'));
let data;
try {
  data = JSON.parse(fs.readFileSync(dataPath, 'utf8'));
} catch (e) {
  console.error(`cannot load ${dataPath}: ${e.message}`);
  process.exit(1);
}

const toId = v => (typeof v === 'number' || (typeof v === 'string' && v.trim() !== '') ? Number(v) : NaN);
const state = {
  player: { ...data.player },
  others: (data.others || []).map(p => ({ ...p })),
  challenges: (data.challenges || []).map(c => ({ ...c, id: toId(c.id), value: Number(c.value) || 0 })),
  messages: (data.systemMessages || []).map(m => ({ type: m.type, message: m.message })),
  solves: (data.solves || []).map(s => ({ challenge_id: toId(s.challenge_id), reward_is_taken: !!s.reward_is_taken })),
  started: data.started == null ? null : toId(data.started), // id of the started challenge, or null
};
// Game sockets waiting for challengeResulved -> the challenge id they wait for (null: the one started later).
const waiting = new Map();

const findChallenge = id => state.challenges.find(c => c.id === toId(id));
const findSolve = id => state.solves.find(s => s.challenge_id === toId(id));
const ok = d => ({ success: true, data: d });
const fail = message => ({ success: false, message });
const noChallenge = id => `No challenge with id ${JSON.stringify(id)}`;

function log(server, what, args) {
  console.log(`[${server}] ${what}${args && args.length ? ' ' + JSON.stringify(args) : ''}`);
}

function leaderboard() {
  const p = state.player;
  return [p, ...state.others]
    .map(x => ({ name: x.name, score: Number(x.score) || 0, rank: x.rank }))
    .sort((a, b) => b.score - a.score)
    .map((x, i) => ({ pos: i + 1, ...x }));
}

// Records a solve, raises the player's score and tells the sockets waiting for that challenge.
function solve(c) {
  state.solves.push({ challenge_id: c.id, reward_is_taken: false });
  state.player.score = (Number(state.player.score) || 0) + c.value;
  for (const [socket, id] of waiting) {
    if ((id === null ? state.started : id) === c.id) {
      waiting.delete(socket);
      log('game', 'emit challengeResulved', [c.id]);
      socket.emit('challengeResulved', ok(c.id));
    }
  }
}

// ---- Game server (Socket.IO, port 3001) ----
const gameHandlers = {
  me: () => {
    const { id, name, email, score, rank } = state.player;
    return ok({ id, name, email, score, rank });
  },
  challenges: () => ok(state.challenges.map(({ id, category, name, value }) => ({ id, category, name, value }))),
  mySolves: () => ok(state.solves.map(s => ({ ...s }))),
  challengeDescription: id => {
    const c = findChallenge(id);
    return c ? ok(c.description) : fail(noChallenge(id));
  },
  leaderboard: () => ok(leaderboard()),
  systemMessages: () => ok(state.messages.map(m => ({ ...m }))),
  startChallenge: id => {
    const c = findChallenge(id);
    if (!c) return fail(noChallenge(id));
    state.started = c.id;
    return ok(c.id);
  },
  openKali: () => {
    const c = findChallenge(state.started);
    return c ? ok(`Kali open for ${c.name}`) : fail('No challenge started');
  },
  openMentorComputer: () => ok('Mentor computer open'),
  closeKali: () => ({ success: true }),
  rewardTaken: id => {
    const s = findSolve(id);
    if (!s) return fail(`Challenge ${JSON.stringify(id)} is not solved`);
    s.reward_is_taken = true;
    return ok(s.challenge_id);
  },
};

const gameHttp = http.createServer();
const game = new Server(gameHttp, { path: '/socket.io' });
game.on('connection', socket => {
  log('game', 'connect', [socket.id]);
  socket.on('disconnect', reason => {
    waiting.delete(socket);
    log('game', 'disconnect', [socket.id, reason]);
  });
  socket.onAny((event, ...args) => {
    args = args.filter(a => typeof a !== 'function');
    log('game', event, args);
    if (event === 'challengeResulved') {
      const id = state.started;
      if (id !== null && findSolve(id)) {
        log('game', 'emit challengeResulved', [id]);
        socket.emit('challengeResulved', ok(id));
      } else {
        waiting.set(socket, id);
      }
      return;
    }
    const handler = gameHandlers[event];
    socket.emit(event, handler ? handler(...args) : fail(`Unknown request ${event}`));
  });
});

// ---- Challenge service (HTTP + JSON, port 8080) ----
const webRoutes = {
  'GET /api/docker/kali-url': (body, req) => ok(`http://${req.headers.host || `localhost:${WEB_PORT}`}/kali`),
  'GET /kali': () => {
    const c = findChallenge(state.started);
    return `<!DOCTYPE html><html><body><h1>Kali</h1><p>${c ? `Challenge: ${c.name}` : 'No challenge started'}</p></body></html>`;
  },
  'GET /api/challenges': () => ({ data: state.challenges.map(({ name, id }) => ({ name, id })) }),
  'POST /api/docker/challenge/action': body => {
    if (body.action === 'start') {
      const c = findChallenge(body.challenge_id);
      if (!c) return { success: false, data: noChallenge(body.challenge_id) };
      state.started = c.id;
      return { success: true, data: `Challenge ${c.name} started` };
    }
    if (body.action === 'stop') {
      const c = findChallenge(state.started);
      if (!c) return { success: false, data: 'No challenge running' };
      state.started = null;
      return { success: true, data: `Challenge ${c.name} stopped` };
    }
    return { success: false, data: `Unknown action ${JSON.stringify(body.action)}` };
  },
  // Ready when the challenge_id in the body is the one started.
  'POST /api/docker/challenge/ready': body => {
    const c = findChallenge(state.started);
    if (!c) return { success: false, data: 'No challenge started' };
    if (c.id !== toId(body.challenge_id)) return { success: false, data: `Challenge ${JSON.stringify(body.challenge_id ?? null)} is not started` };
    return { success: true, data: `Challenge ${c.name} is ready` };
  },
  'POST /api/attempts': body => {
    const c = findChallenge(body.challenge_id);
    if (!c) return { success: false, data: { status: 'incorrect', message: noChallenge(body.challenge_id) } };
    if (findSolve(c.id)) return ok({ status: 'already_solved', message: `You already solved ${c.name}` });
    const answer = typeof body.submission === 'string' ? body.submission.trim() : '';
    if (answer === '') return ok({ status: 'incorrect', message: 'Empty answer' });
    if (answer !== c.flag) return ok({ status: 'incorrect', message: `Wrong flag for ${c.name}` });
    solve(c);
    return ok({ status: 'correct', message: `${c.name} solved: +${c.value} points` });
  },
};

function parseJson(text) {
  try {
    return JSON.parse(text);
  } catch {
    return undefined;
  }
}

const web = http.createServer((req, res) => {
  let raw = '';
  req.setEncoding('utf8');
  req.on('data', chunk => { raw += chunk; });
  req.on('end', () => {
    const pathname = new URL(req.url, 'http://localhost').pathname.replace(/(.)\/+$/, '$1');
    const parsed = raw ? parseJson(raw) : undefined;
    log('web', `${req.method} ${pathname}`, raw ? [parsed === undefined ? raw : parsed] : []);
    const body = parsed && typeof parsed === 'object' && !Array.isArray(parsed) ? parsed : {};
    const route = webRoutes[`${req.method} ${pathname}`];
    const reply = route ? route(body, req) : { success: false, data: `Not found: ${req.method} ${pathname}` };
    const html = typeof reply === 'string';
    res.writeHead(route ? 200 : 404, { 'Content-Type': html ? 'text/html; charset=utf-8' : 'application/json' });
    res.end(html ? reply : JSON.stringify(reply));
  });
});

// ---- Chat (Socket.IO, port 4000) ----
const chatHttp = http.createServer();
const chat = new Server(chatHttp, { path: '/socket.io' });
chat.on('connection', socket => {
  log('chat', 'connect', [socket.id]);
  socket.on('disconnect', reason => log('chat', 'disconnect', [socket.id, reason]));
  socket.onAny((event, ...args) => {
    args = args.filter(a => typeof a !== 'function');
    log('chat', event, args);
    if (event === 'chat message' || event === 'timer') chat.emit(event, ...args);
  });
});

// ---- Start and stop ----
let pending = 3;
function listen(server, port, label) {
  server.on('error', e => {
    console.error(`${label} on port ${port}: ${e.message}`);
    process.exit(1);
  });
  server.listen(port, HOST, () => {
    console.log(`${label} listening on http://${HOST}:${port}`);
    if (--pending === 0) console.log(`servers ready (data: ${dataPath})`);
  });
}
listen(gameHttp, GAME_PORT, 'game server');
listen(web, WEB_PORT, 'challenge service');
listen(chatHttp, CHAT_PORT, 'chat');

function stop(signal) {
  console.log(`${signal}: stopping`);
  game.close();
  chat.close();
  web.close();
  web.closeAllConnections();
  process.exit(0);
}
process.on('SIGTERM', () => stop('SIGTERM'));
process.on('SIGINT', () => stop('SIGINT'));
