/*
 * Reads the stored data version and maps it to a message holding its string form and last update
 * time.
 */
using System;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVersionamento.AgregadoVersao;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVersionamento.Versionamento
{
    internal sealed class CasoUsoObterVersao : QueryHandler<ObterVersao, Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Dados.Versao>
    {
        private readonly RepositorioLeituraVersao repositorioVersao;

        public CasoUsoObterVersao(RepositorioLeituraVersao repositorioVersao) => this.repositorioVersao = repositorioVersao;

        public async Task<Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Dados.Versao> Handle(ObterVersao request, System.Threading.CancellationToken cancellationToken)
        {
            var versao = await repositorioVersao.Restaurar(cancellationToken).NoSync();
            // A missing version record yields null instead of an exception; otherwise Valor is
            // turned into text and paired with UltimaAtualizacao.
            return versao != null 
                ? new Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Dados
                    .Versao(versao.Valor.ToString(), versao.UltimaAtualizacao) 
                : null;
        }
    }
}
