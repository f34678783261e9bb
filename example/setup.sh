#!/usr/bin/env bash
# The example's setup, run once as root: MariaDB with the databases `melvilia` and `delo`, the example's rows in
# `delo`, and the certificate store of the Avest stand-in (a user certificate with its key, made with openssl) in
# $AVCM_STORE (default /tmp/backend-example/avcm).
set -euo pipefail
cd "$(dirname "$0")/.."
bash .ci/delowebapi.sh
mariadb -u root delo < example/sample-delo.sql

store="${AVCM_STORE:-/tmp/backend-example/avcm}"
mkdir -p "$store"
cd "$store"
openssl req -x509 -newkey rsa:2048 -nodes -keyout user.key -out user.crt -days 365 -utf8 -set_serial 0x1A2B3C4D \
    -subj "/C=BY/O=ООО Тест/SN=Иванов/GN=Иван/CN=Иванов Иван" -addext basicConstraints=CA:FALSE 2>/dev/null
# sha256WithRSAEncryption -> bign-with-hbelt, the signature OID AvCertificates keeps (both have 9 content bytes).
openssl x509 -in user.crt -outform DER \
    | perl -0777 -pe 's/\x2A\x86\x48\x86\xF7\x0D\x01\x01\x0B/\x2A\x70\x00\x02\x00\x22\x65\x2D\x0C/g' \
    | openssl x509 -inform DER > user.pem
cat user.key >> user.pem
rm user.crt user.key
echo "AVCM_STORE=$store"
