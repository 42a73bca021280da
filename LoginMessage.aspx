<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Session expired</title></head>
<body>
    <p>Your session has expired or you are not signed in.</p>
    <p><a href="login.aspx">Sign in again</a></p>
</body>
</html>
