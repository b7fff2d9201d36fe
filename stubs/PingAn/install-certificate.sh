#!/usr/bin/env bash
# Stand-in for Ping An's signing certificate: a self-signed certificate with the subject that
# SCOrderController.PingAnSign looks for (EXV_GROUP_EAI_B2B_ZDL_100), and its private key, in Mono's machine CA
# store (/usr/share/.mono; run as root). Does nothing when it is there already.
set -euo pipefail
cd "$(dirname "$0")"
ls /usr/share/.mono/keypairs/*.xml >/dev/null 2>&1 && grep -rlq EXV_GROUP_EAI_B2B_ZDL_100 /usr/share/.mono/certs/CA 2>/dev/null && exit 0
tool=SigningCertificate/bin/Debug/net48/SigningCertificate.exe
[ -f $tool ] || dotnet build SigningCertificate/SigningCertificate.csproj -v q -clp:ErrorsOnly
dir=$(mktemp -d)
openssl req -x509 -newkey rsa:2048 -nodes -keyout $dir/key.pem -out $dir/cert.pem -days 3650 -subj "/CN=EXV_GROUP_EAI_B2B_ZDL_100" 2>/dev/null
openssl pkcs12 -export -in $dir/cert.pem -inkey $dir/key.pem -out $dir/cert.pfx -passout pass: -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
mono $tool $dir/cert.pfx
rm -rf $dir
