#!/usr/bin/env bash
# stubs/sftp/setup.sh - stand-in for the School edition's SFTP file server (the host "QS" of the
# client file, port 22), where Melvivex fetches and stores the pupils' archives
# (/ftpdir/qumenv/<client>/Qumenv_<user>.zip, MasterQumenv_<client>.zip) and other files under
# /ftpdir/. Debian's openssh-server does the real work on this machine:
#   - account "sftp-user" with the passwords the program sends (ServerInterface callers),
#   - SFTP only, chrooted into ROOT, so the remote path /ftpdir/... is ROOT/ftpdir/...,
#   - sshd started (if not running) on port 22.
# Files put under ROOT/ftpdir by root must be given to sftp-user (chown -R sftp-user ROOT/ftpdir)
# so the program can replace them.
# Usage (as root):  bash stubs/sftp/setup.sh [ROOT]     (ROOT defaults to /srv/melvivex-sftp)
set -euo pipefail
ROOT="${1:-/srv/melvivex-sftp}"
USER_NAME="sftp-user"
PASSWORD='<SFTP_PASSWORD>'

id "$USER_NAME" >/dev/null 2>&1 || useradd --no-create-home --home-dir / --shell /usr/sbin/nologin "$USER_NAME"
echo "$USER_NAME:$PASSWORD" | chpasswd
# The typing lessons (MelvivexTyping) sign in as the same account with a password of their own;
# PAM (pam_exec, ahead of the account's password) accepts that one too.
TYPING_PASSWORD='<sftp-password>'
CHECK=/usr/local/sbin/melvivex-sftp-password
cat > "$CHECK" <<EOF
#!/bin/bash
# written by stubs/sftp/setup.sh: the second password of $USER_NAME (stand-in SFTP server)
IFS= read -r -d '' pw
[ "\$PAM_USER" = "$USER_NAME" ] && [ "\$pw" = '$TYPING_PASSWORD' ]
EOF
chmod 755 "$CHECK"
grep -q "$CHECK" /etc/pam.d/sshd || sed -i "1i auth sufficient pam_exec.so expose_authtok quiet $CHECK" /etc/pam.d/sshd

# chroot needs a root-owned folder nobody else may write; the served tree is below it
mkdir -p "$ROOT/ftpdir"
chown root:root "$ROOT"
chmod 755 "$ROOT"
chown -R "$USER_NAME:$USER_NAME" "$ROOT/ftpdir"

CONF=/etc/ssh/sshd_config.d/melvivex-sftp.conf
cat > "$CONF" <<EOF
ListenAddress 127.0.0.1
Subsystem sftp internal-sftp
Match User $USER_NAME
    PasswordAuthentication yes
    ChrootDirectory $ROOT
    ForceCommand internal-sftp
    AllowTcpForwarding no
    X11Forwarding no
EOF
# Debian's sshd_config names its own sftp subsystem; one definition only
sed -i 's|^Subsystem[[:space:]]\+sftp[[:space:]]\+/usr/lib/openssh/sftp-server|#&|' /etc/ssh/sshd_config

mkdir -p /run/sshd
ssh-keygen -A >/dev/null
if [ -f /run/sshd.pid ] && kill -0 "$(cat /run/sshd.pid)" 2>/dev/null; then
    kill -HUP "$(cat /run/sshd.pid)"
else
    /usr/sbin/sshd
fi
echo "sftp stand-in: sftp-user@127.0.0.1:22, / = $ROOT"
