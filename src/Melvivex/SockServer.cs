using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Melvivex {
  // This class manages the socket and allows Client objects to connect
  // to it. When the client sends some data, the socket server notifies
  // host form and passes the object handling data with the network stream.
  public class SockServer {
    // Port accepting client connections
    private TcpListener myListener = null;

    // This is array of the default size.
    private ClientTcpIp[] myClient = new ClientTcpIp[3];

    // Set to true to terminate the socket
    private bool _quit = false;

    public event OnReceiveClientDelegate OnReceiveClient;
    public delegate void OnReceiveClientDelegate(object sender, ReceiveClientEventArgs e);

    // Default SockServer Constructor.
    public SockServer() {}

    // When the class instance is disposed...
    ~SockServer() {}

    public bool StartServer(IPAddress myAddress, int myPort) {
      _quit = false;

      IPEndPoint localEndPoint = new IPEndPoint(myAddress, myPort);
      myListener = new TcpListener(localEndPoint);

      myListener.Start();

      Thread myThread = new Thread(new ThreadStart(ServerThread));
      myThread.Start();
      return true;
    }

    public void StopServer() {
      _quit = true;
      // Waiting one polling interval lets ServerThread see _quit, so it accepts no client after
      // the ones below are closed and before the listener is stopped underneath it.
      Thread.Sleep(40);
      for (int i=0;  i<myClient.GetLength(0);  i++) {
        if (myClient[i] != null)
          myClient[i].Close();
      }
      myListener.Stop();
    }

    // This is a server thread..
    // It listens for new connections and accepts them.
    private void ServerThread() {
      try {
        while (!_quit) {
          // Polling Pending() rather than blocking in AcceptTcpClient lets the loop re-check _quit
          // every 40 ms.
          if (myListener.Pending()) {
            // get a socket to the newly connected client
            TcpClient objTcp = myListener.AcceptTcpClient();

            // find the first empty slot in our array of
            // Client objects
            int intI = 0;
            // A slot counts as free when it is empty or its socket has disconnected, so dropped
            // clients' slots are reused.
            for (;  intI < myClient.GetLength(0);  intI++)
              if (myClient[intI] == null || myClient[intI].objSck != null && !myClient[intI].objSck.Connected)
                break;

            // With all three slots busy, the new connection is closed at once.
            if (intI < myClient.GetLength(0)) {
              // set the object client up by passing
              // the TcpClient for network IO and event object
              // that we'll signal when data arrives
              myClient[intI] = new ClientTcpIp();
              // Client numbers are 1-based: slot 0 becomes client 1.
              myClient[intI].intNo = intI + 1;
              myClient[intI].objSck = objTcp;
              myClient[intI].objStm = objTcp.GetStream();
              myClient[intI].OnReceive += ReceiveClientEvent;

              Thread objTrd = new Thread(new ThreadStart(myClient[intI].Communicate));
              // A background thread does not keep the process alive on exit.
              objTrd.IsBackground = true;
              objTrd.Start();
            } else
              objTcp.Close();
          } else
            Thread.Sleep(40);
        }
      } catch(SocketException exn1) {
        if(exn1.ErrorCode != 10004)
          Program.ExceptionLog("ServerThread", exn1, "");
        else
          myListener.Stop();
      } catch(Exception exn2) {
        Program.ExceptionLog("ServerThread", exn2, "");
      } finally {
        Program.InfoLog("ServerThread", "Socket Server end...");
      }
    }

    public void ReceiveClientEvent(object sender, ReceiveClientEventArgs e) {
      // With no subscriber, received data raises nothing.
      if (OnReceiveClient != null)
        OnReceiveClient(sender, e);
    }
  } // end class
} // end namespace
