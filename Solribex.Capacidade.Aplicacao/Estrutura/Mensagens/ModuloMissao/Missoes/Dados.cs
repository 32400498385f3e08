/*
 * Two-member status enum; Aberta is zero, so it is the default value.
 */
namespace Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados
{
    public enum StatusMissao
    {
        Aberta,
        Fechada,
    }
}
