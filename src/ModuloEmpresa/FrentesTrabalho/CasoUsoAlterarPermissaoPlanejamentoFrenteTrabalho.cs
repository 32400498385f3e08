/*
 * Changes a work front's planning permission. It loads the aggregate, converts the requested
 * permission into the domain's PermissaoPlanejamento type, lets the aggregate apply it, and saves
 * only if something changed. A missing work front and an unchanged value are both reported through
 * the returned event list, not by exceptions.
 */
using System;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using Eventos = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.FrentesTrabalho
{
    internal sealed class CasoUsoAlterarPermissaoPlanejamentoFrenteTrabalho : CommandHandler<AlterarPermissaoPlanejamentoFrenteTrabalho>
    {
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarPermissaoPlanejamentoFrenteTrabalho(RepositorioFrenteTrabalho repositorioFrenteTrabalho, 
                                                                 UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarPermissaoPlanejamentoFrenteTrabalho request, CancellationToken cancellationToken)
        {
            FrenteTrabalho frenteTrabalho = await repositorioFrenteTrabalho.Restaurar(new IdentidadeFrenteTrabalho(request.Identidade), cancellationToken).NoSync();
            if (frenteTrabalho == null) return Resultado.Evento(new Eventos.FrenteTrabalhoNaoEncontrada(request.Identidade));

            // The conversion goes through text. The request value's ToString must be a member name
            // of PermissaoPlanejamento, or a numeric string, which Enum.Parse also accepts. Any
            // other text makes Enum.Parse throw ArgumentException before the unit of work is
            // created.
            DomainEventCollection eventos = frenteTrabalho.AlterarPermissaoPlanejamento((PermissaoPlanejamento)Enum.Parse(typeof(PermissaoPlanejamento),
                                                                                                                   request.NovaPermissaoPlanejamento.ToString()));
            // When the aggregate reports no change, nothing is written and an empty result is
            // returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalho.Salvar(frenteTrabalho, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event pairs the aggregate's own identity value with the permission as the
            // request sent it, not with the parsed domain value.
            return Resultado.Evento(new Eventos.PermissaoPlanejamentoFrenteTrabalhoAlterada(frenteTrabalho.Identidade.Valor, request.NovaPermissaoPlanejamento));
        }
    }
}
