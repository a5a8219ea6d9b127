// A local socket.io server for the socket example (SocketIOClientExample): it sends "news" to each
// client that connects and prints what "my other event" brings.
//   node stubs/socketio/server.js PORT
const http = require("http");
const { Server } = require("socket.io");

const port = Number(process.argv[2] || 3000);
const server = http.createServer();
const io = new Server(server);

io.on("connection", (socket) => {
  socket.emit("news", { hello: "world" });
  socket.on("my other event", (data) => {
    console.log(data);
  });
});

server.listen(port, "127.0.0.1", () => {
  console.log("socket.io server on http://127.0.0.1:" + server.address().port);
});
